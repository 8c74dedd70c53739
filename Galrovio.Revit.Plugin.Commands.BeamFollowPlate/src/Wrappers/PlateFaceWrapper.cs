/*
 * Pairs one face of a plate with the PlateWrapper it came from, and derives on demand its straight
 * edges plus those edges passed through JustToZ0. Both edge sequences are cached as deferred LINQ
 * queries, so each enumeration re-reads the face edges and repeats the work.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Wrappers
{
    internal class PlateFaceWrapper
    {
        private IEnumerable<Line> _edgeLines = null;
        private IEnumerable<Line> _edgeLinesJustToZ0 = null;
        public PlateFaceWrapper(Face face, PlateWrapper plateWrapper)
        {
            Face = face ?? throw new System.ArgumentNullException(nameof(face));
            PlateWrapper = plateWrapper ?? throw new System.ArgumentNullException(nameof(plateWrapper));
        }
        public IEnumerable<Line> EdgeLines => _edgeLines ?? (
            _edgeLines = Face.GetEdges()
                .Select(edge => edge.AsCurve())
                .Where(curve => curve is Line)
                .Cast<Line>()
                .Distinct(new LinePositionEqualityComparer(false)));
        public IEnumerable<Line> EdgeLinesJustToZ0 => _edgeLinesJustToZ0 ?? (
            _edgeLinesJustToZ0 = EdgeLines
                .Select(
                    line =>
                    {
                        // A line whose conversion throws is left out instead of failing the whole
                        // sequence; with four edges where one throws, three lines remain.
                        try
                        {
                            return line.JustToZ0<Line>();
                        }
                        catch (System.Exception)
                        {
                            // ignored.
                            return null;
                        }
                    })
                .Where(line => line != null));
        public Face Face { get; }
        public PlateWrapper PlateWrapper { get; }
    }
}
