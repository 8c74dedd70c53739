namespace Braletor.Galrovio.UI.Attributes
{
    /// <summary>
    /// 属性设置特性(for GalroVio)
    /// </summary>
    public class GalrovioMultiInputPropertyAttribute : GalrovioInputAttribute
    {

    }
}
