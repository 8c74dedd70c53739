/*
 * Turns an MEP curve opening settings object into serializable strings that describe the opening
 * shape, the size rule and the casing family names for wall, beam and plate hosts. The base
 * constructor does all the work, and the four derived types only pass their settings through, so
 * their serialized fields are identical. The size text depends on whether auto size is on and, for
 * pipes, on the circle auto-size mode. The casing text depends on the shape and is skipped for
 * cluster settings. A null settings object is tolerated and leaves every field null.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using System.Runtime.Serialization;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Feedback;

[DataContract]
public class MEPCurveOpeningSettingFeedbackData
{
    public MEPCurveOpeningSettingFeedbackData(MEPCurveOpeningSettings mepCurvesSettings)
    {
        // The null-conditional short-circuits the whole chain, so Name is not called when the
        // settings are null.
        this.OpeningShape = mepCurvesSettings?.OpeningShape.Name();

        // Null settings count as auto size off and fall to the fixed-size branch.
        if (mepCurvesSettings?.AutoSize ?? false)
        {
            // Only a pipe whose mode is not ByDefault reports its mode label. Ducts, cable trays,
            // clusters and ByDefault pipes get the margin text instead.
            if (mepCurvesSettings is PipeOpeningSettings pipeOpeningSettings
                && pipeOpeningSettings?.PipeCircleOpeningAutoSizeMode is { } pipeCircleOpeningAutoSizeMode
                && pipeCircleOpeningAutoSizeMode != PipeCircleOpeningAutoSizeModes.ByDefault)
            {
                this.OpeningSize = string.Format("自动尺寸，{0}", pipeCircleOpeningAutoSizeMode.Name());
            }
            else
            {
                // The margin is converted with InternalToMillimeter for display, and a missing
                // settings object gives 0.
                var autoSizeMargin = mepCurvesSettings?.AutoSizeMargin.InternalToMillimeter() ?? 0;
                this.OpeningSize = string.Format("自动尺寸，边距：{0}mm", autoSizeMargin);
            }
        }
        else
        {
            // The diameter is pre-formatted as a string so that the Circle case can concatenate
            // it. All three values are computed even when a shape uses only some of them.
            var fixedOpeningDiameter = string.Format("{0}", mepCurvesSettings?.FixedOpeningDiameter.InternalToMillimeter() ?? 0);
            var fixedOpeningWidth = mepCurvesSettings?.FixedOpeningWidth.InternalToMillimeter() ?? 0;
            var fixedOpeningHeight = mepCurvesSettings?.FixedOpeningHeight.InternalToMillimeter() ?? 0;
            // Auto lists both the width×height pair and the diameter. For example, width 200,
            // height 100 and diameter 150 give the fixed-size text with 200×100 followed by
            // D=150mm.
            switch (mepCurvesSettings?.OpeningShape)
            {
                case OpeningShapes.Auto:
                    this.OpeningSize = string.Format("指定尺寸：{0}×{1}，或D={2}mm", fixedOpeningWidth, fixedOpeningHeight, fixedOpeningDiameter);
                    break;
                case OpeningShapes.Rectangle:
                case OpeningShapes.Ellipse:
                    this.OpeningSize = string.Format("指定尺寸：{0}×{1}mm", fixedOpeningWidth, fixedOpeningHeight);
                    break;
                case OpeningShapes.Circle:
                    this.OpeningSize = "指定尺寸：D=" + fixedOpeningDiameter + "mm";
                    break;
                // Unlisted shapes, or null settings, leave OpeningSize null.
                default:
                    break;
            }
        }

        // Cluster settings get no casing text, so their three casing fields stay null.
        if (mepCurvesSettings is ClusterOpeningSettings)
        {
            // Do nothing
        }
        else
        {
            switch (mepCurvesSettings?.OpeningShape)
            {
                case OpeningShapes.Auto:
                    // For Auto, each host field becomes a brace-wrapped, comma-separated list of
                    // shape-label:family-name pairs in Circle, Rectangle, Ellipse order, such as
                    // {circle:A,rectangle:B,ellipse:C}. A null family name concatenates as empty,
                    // leaving nothing after its colon.
                    this.CasingOfWallOpening = "{" + string.Join(",",
                    OpeningShapes.Circle.Name() + ":" + mepCurvesSettings?.WallCircleCasingSymbolFamilyName,
                    OpeningShapes.Rectangle.Name() + ":" + mepCurvesSettings?.WallRectangleCasingSymbolFamilyName,
                    OpeningShapes.Ellipse.Name() + ":" + mepCurvesSettings?.WallEllipseCasingSymbolFamilyName
                    ) + "}";

                    this.CasingOfBeamOpening = "{" + string.Join(",",
                    OpeningShapes.Circle.Name() + ":" + mepCurvesSettings?.BeamCircleCasingSymbolFamilyName,
                    OpeningShapes.Rectangle.Name() + ":" + mepCurvesSettings?.BeamRectangleCasingSymbolFamilyName,
                    OpeningShapes.Ellipse.Name() + ":" + mepCurvesSettings?.BeamEllipseCasingSymbolFamilyName) + "}";

                    this.CasingOfPlateOpening = "{" + string.Join(",",
                    OpeningShapes.Circle.Name() + ":" + mepCurvesSettings?.PlatesCircleCasingSymbolFamilyName,
                    OpeningShapes.Rectangle.Name() + ":" + mepCurvesSettings?.PlatesRectangleCasingSymbolFamilyName,
                    OpeningShapes.Ellipse.Name() + ":" + mepCurvesSettings?.PlatesEllipseCasingSymbolFamilyName) + "}";

                    break;
                case OpeningShapes.Rectangle:
                    // A single shape stores only the matching family name for each host, and that
                    // name may be null.
                    this.CasingOfWallOpening = mepCurvesSettings?.WallRectangleCasingSymbolFamilyName;
                    this.CasingOfBeamOpening = mepCurvesSettings?.BeamRectangleCasingSymbolFamilyName;
                    this.CasingOfPlateOpening = mepCurvesSettings?.PlatesRectangleCasingSymbolFamilyName;
                    break;
                case OpeningShapes.Circle:
                    this.CasingOfWallOpening = mepCurvesSettings?.WallCircleCasingSymbolFamilyName;
                    this.CasingOfBeamOpening = mepCurvesSettings?.BeamCircleCasingSymbolFamilyName;
                    this.CasingOfPlateOpening = mepCurvesSettings?.PlatesCircleCasingSymbolFamilyName;
                    break;
                case OpeningShapes.Ellipse:
                    this.CasingOfWallOpening = mepCurvesSettings?.WallEllipseCasingSymbolFamilyName;
                    this.CasingOfBeamOpening = mepCurvesSettings?.BeamEllipseCasingSymbolFamilyName;
                    this.CasingOfPlateOpening = mepCurvesSettings?.PlatesEllipseCasingSymbolFamilyName;
                    break;
                default:
                    break;
            }
        }
    }

    [DataMember(Name = "openingShape")]
    public string OpeningShape { get; set; }

    [DataMember(Name = "openingSize")]
    public string OpeningSize { get; set; }

    [DataMember(Name = "casingOfWallOpening")]
    public string CasingOfWallOpening { get; set; }

    [DataMember(Name = "casingOfBeamOpening")]
    public string CasingOfBeamOpening { get; set; }

    [DataMember(Name = "casingOfPlateOpening")]
    public string CasingOfPlateOpening { get; set; }
}

/// <summary>
/// The derived feedback types add no members. They let the owning options summary type each MEP
/// category's block separately while sharing the base constructor's logic.
/// </summary>
[DataContract]
public class PipeOpeningSettingsFeedbackData
    : MEPCurveOpeningSettingFeedbackData
{
    public PipeOpeningSettingsFeedbackData(PipeOpeningSettings pipeSettings)
        : base(pipeSettings)
    {

    }
}

[DataContract]
public class DuctOpeningSettingsFeedbackData
    : MEPCurveOpeningSettingFeedbackData
{
    public DuctOpeningSettingsFeedbackData(DuctOpeningSettings ductsSettings)
        : base(ductsSettings)
    {

    }
}

[DataContract]
public class CableTrayOpeningSettingFeedbackData
    : MEPCurveOpeningSettingFeedbackData
{
    public CableTrayOpeningSettingFeedbackData(CableTrayOpeningSettings cableTraysSettings)
        : base(cableTraysSettings)
    {

    }
}

[DataContract]
public class ClusterOpeningSettingFeedbackData
    : MEPCurveOpeningSettingFeedbackData
{
    public ClusterOpeningSettingFeedbackData(ClusterOpeningSettings clustersSettings)
        : base(clustersSettings)
    {

    }
}
