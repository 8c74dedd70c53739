/*
 * Holds up to four tip strings for a status prompt and joins them into one line. SetTips fills a
 * four-item tuple and pads unused slots with empty strings. ToString concatenates the items with
 * no separator.
 */
using System;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.EventArguments
{
    /// <summary>
    /// 状态提示框事件参数。
    /// </summary>
    public class PromptEventArgs
    {
        #region 属性字段

        /// <summary>
        /// 提示。使功能状态得以传达给使用者。
        /// </summary>
        internal Tuple<string, string, string, string> Tips { get; set; }

        #endregion

        #region 公开方法

        /// <summary>
        /// 返回字符串表现形式。
        /// </summary>
        public override string ToString()
        {
            // string.Join treats null items as empty. When no tips have been set, Tips is null and
            // the result is an empty string.
            return string.Join(string.Empty, new string[] {Tips?.Item1, Tips?.Item2, Tips?.Item3, Tips?.Item4});
        }

        /// <summary>
        /// 设置提示。一般在功能开始、结束和窗口切换时调用。
        /// </summary>
        /// <param name="tips">提示。</param>
        internal void SetTips(params string[] tips)
        {
            // Null or empty input returns early and leaves the previous tips in place rather than
            // clearing them.
            if (tips == null || tips.Length == 0)
                return;
            // Five or more strings match no case, so the previous tips also stay unchanged. For
            // example, SetTips("a", "b") stores ("a", "b", "", ""), which prints as "ab".
            switch (tips.Length)
            {
                case 1:
                    Tips = new Tuple<string, string, string, string>(tips[0],
                        string.Empty, string.Empty, string.Empty);
                    break;
                case 2:
                    Tips = new Tuple<string, string, string, string>(tips[0],
                        tips[1], string.Empty, string.Empty);
                    break;
                case 3:
                    Tips = new Tuple<string, string, string, string>(tips[0],
                        tips[1], tips[2], string.Empty);
                    break;
                case 4:
                    Tips = new Tuple<string, string, string, string>(tips[0],
                        tips[1], tips[2], tips[3]);
                    break;
            }
        }

        #endregion
    }
}
