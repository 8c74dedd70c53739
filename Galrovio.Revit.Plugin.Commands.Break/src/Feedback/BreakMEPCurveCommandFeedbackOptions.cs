/*
 * Flattens the command options into a serializable data contract with the members breakingType and
 * intervalForBreakingAtOnePoint, which the command returns as its feedback options.
 */
using System.Runtime;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using System.Runtime.Serialization;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Feedback
{
    [DataContract]
    public class BreakMEPCurveCommandFeedbackOptions
    {
        public BreakMEPCurveCommandFeedbackOptions(BreakMEPCurveCommandOptions options)
        {
            BreakingType = options?.BreakingType.AsString();

            // Filled only for BreakAtOnePoint: internal units are converted to millimetres and
            // given an "mm" suffix, so a converted value of 50 becomes "50mm". Otherwise, or when
            // options is null, it is null.
            IntervalForBreakingAtOnePoint = (options != null) && (options.BreakingType == BreakingTypes.BreakAtOnePoint) ? $"{options?.SpaceReservedForBreakAtOnePoint.InternalToMillimeter()}mm" : null;
        }

        [DataMember(Name = "breakingType")]
        public string BreakingType { get; set; }

        [DataMember(Name = "intervalForBreakingAtOnePoint")]
        public string IntervalForBreakingAtOnePoint { get; set; }
    }
}
