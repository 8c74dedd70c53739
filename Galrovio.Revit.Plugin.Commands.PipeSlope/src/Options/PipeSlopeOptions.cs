using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    /// <summary>
    /// 水管放坡命令配置
    /// </summary>
    public class PipeSlopeOptions
    {
        /// <summary>
        /// 坡度值提供者，为空时由视图模型改用统一坡度
        /// </summary>
        public IPipeSlopeValueProvider PipeSlopeValueProvider { get; set; }

        /// <summary>
        /// 放坡方向
        /// </summary>
        public SlopeDirections SlopeDirection { get; set; }
    }
}
