using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    /// <summary>
    /// The persisted options of the opening command. Every sub-object is created by default, since
    /// the view models read them without null checks.
    /// </summary>
    public class OpeningCommandOptions
    {
        /// <summary>
        /// Walls, beams and the plate-likes (floors, ceilings, roofs) start enabled.
        /// </summary>
        public BuildingComponentModel[] BuildingComponentModels { get; set; } = new[]
        {
            BuildingComponents.Wall,
            BuildingComponents.Beam,
            BuildingComponents.PlateLikes
        }.Select(buildingComponent => new BuildingComponentModel { BuildingComponent = buildingComponent, IsEnabled = true }).ToArray();

        public MEPCurveTypeModel[] MEPCurveTypeModels { get; set; } = new[]
        {
            MEPCurveTypes.Pipe,
            MEPCurveTypes.Duct,
            MEPCurveTypes.CableTray
        }.Select(mepCurveType => new MEPCurveTypeModel { MEPCurveType = mepCurveType, IsEnabled = true }).ToArray();

        public LinkedRevitOptionModel LinkedRevitOptionModel { get; set; } = new LinkedRevitOptionModel { IsEnabled = false, LinkedRevitName = "主模型" };

        public bool OpeningAsCluster { get; set; }

        public bool DetailVisible { get; set; }

        public int SelectedDetailTabIndex { get; set; }

        public GeneralOpeningSettings GeneralOpeningSettings { get; set; } = new GeneralOpeningSettings();

        public PipeOpeningSettings PipeOpeningSettings { get; set; } = new PipeOpeningSettings();

        public DuctOpeningSettings DuctOpeningSettings { get; set; } = new DuctOpeningSettings();

        public CableTrayOpeningSettings CableTrayOpeningSettings { get; set; } = new CableTrayOpeningSettings();

        public ClusterOpeningSettings ClusterOpeningSettings { get; set; } = new ClusterOpeningSettings();

        /// <summary>
        /// The categories of the enabled building components; plate-likes stand for floors,
        /// ceilings, roofs and roof soffits.
        /// </summary>
        public IEnumerable<BuiltInCategory> EnabledBuildingComponents()
        {
            return (BuildingComponentModels ?? new BuildingComponentModel[0])
                .Where(model => model.IsEnabled)
                .SelectMany(model => GetCategories(model.BuildingComponent))
                .Distinct();
        }

        /// <summary>
        /// The Revit classes of the enabled MEP curve types.
        /// </summary>
        public IEnumerable<Type> EnabledMEPCurveTypes()
        {
            return (MEPCurveTypeModels ?? new MEPCurveTypeModel[0])
                .Where(model => model.IsEnabled)
                .Select(model => model.MEPCurveType.MappingType());
        }

        private static IEnumerable<BuiltInCategory> GetCategories(BuildingComponents buildingComponent)
        {
            switch (buildingComponent)
            {
                case BuildingComponents.Wall:
                    return new[] { BuiltInCategory.OST_Walls };
                case BuildingComponents.Beam:
                    return new[] { BuiltInCategory.OST_StructuralFraming };
                case BuildingComponents.Floor:
                    return new[] { BuiltInCategory.OST_Floors };
                case BuildingComponents.Ceiling:
                    return new[] { BuiltInCategory.OST_Ceilings };
                case BuildingComponents.Roof:
                    return new[] { BuiltInCategory.OST_Roofs };
                case BuildingComponents.RoofSoffit:
                    return new[] { BuiltInCategory.OST_RoofSoffit };
                case BuildingComponents.PlateLikes:
                    return new[] { BuiltInCategory.OST_Floors, BuiltInCategory.OST_Ceilings, BuiltInCategory.OST_Roofs, BuiltInCategory.OST_RoofSoffit };
                default:
                    throw new ArgumentOutOfRangeException(nameof(buildingComponent), buildingComponent, null);
            }
        }
    }
}
