/*
 * Selects whether a beam's top or bottom elevation matches the plate's.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum BeamPlateAlign
    {
        TopToTop = 1,          // 梁顶标高对齐板顶标高
        BottomToBottom = 2      // 梁底标高对齐板底标高
    }
}
