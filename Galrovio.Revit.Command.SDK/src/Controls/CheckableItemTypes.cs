namespace Braletor.Galrovio.Revit.Plugin.Controls
{
    /// <summary>
    /// Values are explicit and start at 1, so zero is not a member.
    /// </summary>
    public enum CheckableItemTypes : int
    {
        RadioButton = 1,
        CheckBox = 2
    }
}
