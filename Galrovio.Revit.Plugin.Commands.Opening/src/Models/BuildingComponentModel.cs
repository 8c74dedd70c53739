using Braletor.Galrovio.Revit.Plugin.Commands.Enums;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Models
{
    /// <summary>
    /// 建筑构件模型。
    /// </summary>
    public class BuildingComponentModel
    {
        /// <summary>
        /// 获取或设置建筑构件类型。
        /// </summary>
        public BuildingComponents BuildingComponent { get; set; }

        /// <summary>
        /// 获取或设置建筑构件是否被选中。
        /// </summary> 
        public bool IsEnabled { get; set; }
    }
}
