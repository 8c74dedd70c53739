/*
 * Lists building element kinds numbered from 1, with PlateLikes set apart at 3456.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum BuildingComponents
    {
        Wall = 1,
        Beam,
        Floor,
        Ceiling,
        Roof,
        RoofSoffit,

        PlateLikes = 3456,
    }
}
