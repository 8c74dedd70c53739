/*
 * Turns rolling options into three display strings, serialized as rollingAngle, rollingOffset and
 * rollingType.
 */
using System.Runtime.Serialization;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Feedback
{
    [DataContract]
    public class MEPCurveRollingFeedbackOptions
    {
        public MEPCurveRollingFeedbackOptions(MEPCurveRollingOptions options)
        {
            RollingType = options?.RollingType.AsString();
            // With null options the offset still reads "0mm", while the angle becomes "°" alone
            // and the type becomes null.
            RollingOffset = $"{options?.OffsetMm ?? 0}mm";
            RollingAngle = $"{options?.RollingAngleDeg}°";
        }

        [DataMember(Name = "rollingAngle")]
        public string RollingAngle { get; set; }
        [DataMember(Name = "rollingOffset")]
        public string RollingOffset { get; set; }
        [DataMember(Name = "rollingType")]
        public string RollingType { get; set; }
    }
}
