using System.Globalization;
using System.Runtime.Serialization;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.SlopeValueProviders;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    /// <summary>
    /// Usage feedback of the pipe slope command, built from the options like the other commands'
    /// feedback classes; it sits beside the command, which has no using of the Feedback namespace.
    /// </summary>
    [DataContract]
    public class PipeSlopeCommandFeedbackOptions
    {
        public PipeSlopeCommandFeedbackOptions(PipeSlopeOptions options)
        {
            SlopeDirection = options == null ? null : options.SlopeDirection == SlopeDirections.SlopeUp ? "上坡" : "下坡";
            switch (options?.PipeSlopeValueProvider)
            {
                case CovariantSlopeValueProvider covariant:
                    SlopeSettingType = "协同调整";
                    SlopeValue = covariant.SlopeValuesOptionalList[covariant.CurrentGroupIndex].Item1;
                    break;
                case UniformSlopeValueProvider uniform:
                    SlopeSettingType = "统一调整";
                    SlopeValue = $"{uniform.SlopeValue.ToString(CultureInfo.InvariantCulture)}%";
                    break;
            }
        }

        [DataMember(Name = "slopeDirection")]
        public string SlopeDirection { get; set; }

        [DataMember(Name = "slopeSettingType")]
        public string SlopeSettingType { get; set; }

        [DataMember(Name = "slopeValue")]
        public string SlopeValue { get; set; }
    }
}
