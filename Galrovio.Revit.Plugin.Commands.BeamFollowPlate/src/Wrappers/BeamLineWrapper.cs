/*
 * Pairs a line with the BeamWrapper it came from, and guards both against null. The line's two end
 * points and its JustToZ0 projection are computed on first read and kept.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Wrappers
{
    class BeamLineWrapper
    {
        private XYZ[] _endPoints;

        private Line _lineJustToZ0;

        public BeamLineWrapper(Line line, BeamWrapper beamWrapper)
        {
            Line = line ?? throw new ArgumentNullException(nameof(line));
            BeamWrapper = beamWrapper ?? throw new ArgumentNullException(nameof(beamWrapper));
        }

        public BeamWrapper BeamWrapper { get; }

        public XYZ[] EndPoints => _endPoints ?? (_endPoints = new[] { Line.GetEndPoint(0), Line.GetEndPoint(1) });

        public Line Line { get; }

        public Line LineJustToZ0 => _lineJustToZ0 ?? (_lineJustToZ0 = Line.JustToZ0<Line>());
    }
}
