/*
 * Supplies one fixed slope magnitude for every pipe and ignores the pipe argument. The sign
 * follows the direction, so a value of 2 gives 2 upward and -2 downward.
 */
using Autodesk.Revit.DB.Plumbing;

using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.SlopeValueProviders
{
    public class UniformSlopeValueProvider : IPipeSlopeValueProvider
    {
        public double GetSlope(Pipe pipe, SlopeDirections direction = SlopeDirections.SlopeUp)
        {
            return SlopeValue * (direction == SlopeDirections.SlopeUp ? 1 : -1);
        }

        public double SlopeValue { get; set; } = 1;
    }
}
