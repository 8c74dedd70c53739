/*
 * Supplies a slope percentage per pipe and direction, divided by 100 when applied.
 */
using Autodesk.Revit.DB.Plumbing;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    public interface IPipeSlopeValueProvider
    {
        double GetSlope(Pipe pipe, SlopeDirections direction);
    }
}
