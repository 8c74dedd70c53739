/*
 * Builds a serializable summary of the opening command options for feedback. It holds the names of
 * the enabled building components and MEP curve types, the linked-model and cluster flags, the
 * rounding rule, and one settings block per MEP category. Every read is null-conditional. A null
 * options object therefore yields null arrays and flags, a "False" rounding string, and settings
 * blocks built from null settings.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using System.Linq;
using System.Runtime.Serialization;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Feedback;

[DataContract]
public class OpeningCommandFeedbackOptions
{
    public OpeningCommandFeedbackOptions(OpeningCommandOptions options)
    {
        // Only models with IsEnabled set contribute, in list order. If the list is null, the
        // property stays null rather than becoming an empty array.
        this.BuildingComponents = options?.BuildingComponentModels?.Where(model => model.IsEnabled).Select(model => model.BuildingComponent.Name())
            .ToArray();

        this.MEPCurves = options?.MEPCurveTypeModels?.Where(model => model.IsEnabled).Select(model => model.MEPCurveType.Name())
            .ToArray();

        this.IsMEPCurveInLinkedModel = options?.LinkedRevitOptionModel?.IsEnabled;

        this.IsOpeningAsCluster = options?.OpeningAsCluster;

        var autoSizeRounding = options?.GeneralOpeningSettings?.AutoSizeRounding ?? false;
        // The resolution is converted even when rounding is off, but it is used only in the true
        // branch.
        var autoSizeRoundingResolution = (options?.GeneralOpeningSettings?.AutoSizeRoundingResolution.InternalToMillimeter() ?? 0);
        var openingSizeRoundingResolution = string.Format("{0}mm", autoSizeRoundingResolution);
        // Booleans format as True or False, so rounding on with a 5 mm resolution gives "True,
        // 5mm" and rounding off gives "False".
        this.OpeningSizeRounding = autoSizeRounding
            ? string.Format("{0}, {1}", true, openingSizeRoundingResolution)
            : string.Format("{0}", false);

        // Each block is always created, even from null settings, so the serialized output always
        // holds all four objects.
        this.SettingsOfPipeOpening = new PipeOpeningSettingsFeedbackData(options?.PipeOpeningSettings);
        this.SettingsOfDuctOpening = new DuctOpeningSettingsFeedbackData(options?.DuctOpeningSettings);
        this.SettingsOfCableTrayOpening = new CableTrayOpeningSettingFeedbackData(options?.CableTrayOpeningSettings);
        this.SettingsOfClusterOpening = new ClusterOpeningSettingFeedbackData(options?.ClusterOpeningSettings);
    }

    [DataMember(Name = "buildingComponents")]
    public string[] BuildingComponents { get; set; }

    [DataMember(Name = "mepCurves")]
    public string[] MEPCurves { get; set; }

    [DataMember(Name = "isMEPCurveInLinkedModel")]
    public bool? IsMEPCurveInLinkedModel { get; set; }

    [DataMember(Name = "isOpeningAsCluster")]
    public bool? IsOpeningAsCluster { get; set; }

    [DataMember(Name = "openingSizeRounding")]
    public string OpeningSizeRounding { get; set; }

    [DataMember(Name = "settingsOfPipeOpening")]
    public PipeOpeningSettingsFeedbackData SettingsOfPipeOpening { get; set; }

    [DataMember(Name = "settingsOfDuctOpening")]
    public DuctOpeningSettingsFeedbackData SettingsOfDuctOpening { get; set; }

    [DataMember(Name = "settingsOfCableTrayOpening")]
    public CableTrayOpeningSettingFeedbackData SettingsOfCableTrayOpening { get; set; }

    [DataMember(Name = "settingsOfClusterOpening")]
    public ClusterOpeningSettingFeedbackData SettingsOfClusterOpening { get; set; }
}
