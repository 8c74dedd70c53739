/*
 * Outcomes of one selection step; DoJob repeats selection until it gets Proceed or RollBack.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum OpeningSelectionResults
    {
        Invalid = 0,
        Continue,
        Proceed,
        RollBack,
    }
}
