/*
 * Opening shapes, with Invalid as the zero default and Auto as the first real choice.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum OpeningShapes
    {
        Invalid = 0,
        Auto = 1,
        Rectangle,
        Circle,
        Ellipse,
    }
}
