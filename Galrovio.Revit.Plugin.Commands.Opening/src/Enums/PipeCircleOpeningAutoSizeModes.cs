/*
 * Modes for sizing circular pipe openings automatically, with Invalid as the zero default.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum PipeCircleOpeningAutoSizeModes
    {
        Invalid = 0,
        ByDefault = 1,
        ByFirstClassPipeSize,
        BySecondClassPipeSize,
    }
}
