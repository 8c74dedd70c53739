namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// One input of an attribute-described form, carried by InvalidInputEventArgs.
    /// </summary>
    public class GalrovioInput
    {
    }
}
