/*
 * Gives the Chinese display name for each OpeningShapes value and throws
 * ArgumentOutOfRangeException for anything else.
 */
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public static class OpeningShapesExtension
    {
        /// <summary>
        /// 获取开洞外形名称。
        /// </summary>
        public static string Name(this OpeningShapes openingShapes)
        {
            switch (openingShapes)
            {
                // Invalid and Auto get names as well, so listing every shape, including these two,
                // does not throw.
                case OpeningShapes.Invalid:
                    return "无效";
                case OpeningShapes.Auto:
                    return "自动";
                case OpeningShapes.Rectangle:
                    return "矩形";
                case OpeningShapes.Circle:
                    return "圆形";
                case OpeningShapes.Ellipse:
                    return "椭圆形";
                default:
                    throw new ArgumentOutOfRangeException(nameof(openingShapes), openingShapes, null);
            }
        }
    }
}
