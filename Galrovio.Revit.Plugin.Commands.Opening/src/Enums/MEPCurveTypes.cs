/*
 * Names three MEP curve kinds: pipe, duct and cable tray, numbered from 1.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum MEPCurveTypes
    {
        Pipe = 1,
        Duct,
        CableTray,
    }
}
