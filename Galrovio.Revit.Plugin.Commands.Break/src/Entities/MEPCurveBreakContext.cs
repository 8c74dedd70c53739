/*
 * Holds the state of one break operation: the options, the two picked references, and values
 * derived from them lazily. Each derived value is cached on first read, so the references must be
 * set before that. Later changes to a reference do not update values that are already cached.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    internal class MEPCurveBreakContext: RevitContextObject
    {
        private XYZ _firstPickPoint;
        private BreakMEPCurveCommandOptions _options;
        private XYZ _secondPickedPoint;
        private MEPCurve _toBreakCurve;
        private Line _toBreakCurveLine;

        public MEPCurveBreakContext(BreakMEPCurveCommandOptions options)
        {
            _options = options;
        }

        /// <summary>
        /// Projects the pick position onto the curve's base line, so the stored point always lies
        /// on the line and not at the raw click location.
        /// </summary>
        internal XYZ FirstPickedPoint => _firstPickPoint ?? (_firstPickPoint = ((Curve)ToBreakCurveLine).Project(FirstPickedReference.GlobalPoint).XYZPoint);
        internal XYZ SecondPickedPoint => _secondPickedPoint ?? (_secondPickedPoint = ((Curve)ToBreakCurveLine).Project(SecondPickedReference.GlobalPoint).XYZPoint);
        internal Reference FirstPickedReference { get; set; }
        internal BreakMEPCurveCommandOptions Options => _options ?? (_options = new BreakMEPCurveCommandOptions());
        internal Reference SecondPickedReference { get; set; }
        /// <summary>
        /// The element comes from the first reference alone. The as cast yields null for a
        /// non-MEPCurve, and ToBreakCurveLine is then null as well.
        /// </summary>
        internal MEPCurve ToBreakCurve => _toBreakCurve ?? (_toBreakCurve = ActiveDocument.GetElement(FirstPickedReference) as MEPCurve);
        internal Line ToBreakCurveLine => _toBreakCurveLine ?? (_toBreakCurveLine = ToBreakCurve?.GetBaseCurve<Line>());
    }
}
