/*
 * Supplies Chinese display strings for BuildingComponents values: a short name and a remark. Both
 * methods switch over the same seven listed members, and any other value raises
 * ArgumentOutOfRangeException. A member added to the enum therefore needs a case in each method
 * before it can be displayed.
 */
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    /// <summary>
    /// 建筑构件类型。
    /// </summary>
    public static class BuildingComponentsExtension
    {
        /// <summary>
        /// 获取建筑构件类型名字。
        /// </summary>
        public static string Name(this BuildingComponents buildingComponent)
        {
            // Each listed member maps to a fixed Chinese label. For example, Wall gives 墙 and
            // PlateLikes gives 板.
            switch (buildingComponent)
            {
                case BuildingComponents.Wall:
                    return "墙";
                case BuildingComponents.Beam:
                    return "梁";
                case BuildingComponents.Floor:
                    return "楼板";
                case BuildingComponents.Ceiling:
                    return "天花";
                case BuildingComponents.Roof:
                    return "屋面";
                case BuildingComponents.RoofSoffit:
                    return "屋面底板";
                case BuildingComponents.PlateLikes:
                    return "板";
                default:
                    // Throwing here means an unmapped member fails at the call, rather than
                    // showing up as a blank label.
                    throw new ArgumentOutOfRangeException(nameof(buildingComponent), buildingComponent, null);
            }
        }

        /// <summary>
        /// 获取建筑构件类型备注。
        /// </summary>
        public static string Remark(this BuildingComponents buildingComponent)
        {
            // Every remark is empty except the one for PlateLikes. Appending the remark to the
            // name therefore adds text for that case alone.
            switch (buildingComponent)
            {
                case BuildingComponents.Wall:
                    return "";
                case BuildingComponents.Beam:
                    return "";
                case BuildingComponents.Floor:
                    return "";
                case BuildingComponents.Ceiling:
                    return "";
                case BuildingComponents.Roof:
                    return "";
                case BuildingComponents.RoofSoffit:
                    return "";
                case BuildingComponents.PlateLikes:
                    // This remark names floor, ceiling and roof in parentheses, which are the
                    // labels Floor, Ceiling and Roof get from Name.
                    return "(楼板、天花、屋面)";
                default:
                    throw new ArgumentOutOfRangeException(nameof(buildingComponent), buildingComponent, null);
            }
        }
    }
}
