using System;

namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// UI 事件类型
    /// </summary>
    [Flags]
    public enum UIEventType
    {
        /// <summary>
        /// 鼠标左键点击
        /// </summary>
        MouseLeftButtonClick = 0x00_01,
        /// <summary>
        /// 鼠标右键点击
        /// </summary>
        MouseRightButtonClick = 0x00_10,

        /// <summary>
        /// 按钮或控件的点击
        /// </summary>
        Click = MouseLeftButtonClick | MouseRightButtonClick,

        /// <summary>
        /// 回车键触发
        /// </summary>
        EnterKey = 0x10_00,

        /// <summary>
        /// 未设置
        /// </summary>
        Unset = Click | EnterKey
    }
}
