/*
 * Maps the four known pipe circle auto-size modes to fixed display labels used in feedback text,
 * with one switch case per value.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    /// <summary>
    /// 圆洞自动取值方式的扩展方法
    /// </summary>
    public static class PipeCircleOpeningAutoSizeModesExtensions
    {
        /// <summary>
        /// 得到管径自动设置模式的名称
        /// </summary>
        public static string Name(this PipeCircleOpeningAutoSizeModes sizeMode)
        {
            switch (sizeMode)
            {
                case PipeCircleOpeningAutoSizeModes.Invalid:    return "无效";
                case PipeCircleOpeningAutoSizeModes.ByDefault: return "无特殊处理";
                case PipeCircleOpeningAutoSizeModes.ByFirstClassPipeSize: return "取1级管径";
                case PipeCircleOpeningAutoSizeModes.BySecondClassPipeSize: return "取2级管径";
                // Any value outside the four listed cases yields null instead of throwing.
                default:
                    return null;
            }
        }

    }
}
