using System;

namespace Braletor.Galrovio.Revit.Plugin.Interfaces
{
    /// <summary>
    /// CAD命令接口，用于表示一个CAD命令
    /// </summary>
    public interface IUIConfig
    {
        /// <summary>
        /// 命令完成
        /// </summary>
        event EventHandler CommandFinished;

        /// <summary>
        /// 选择改变事件
        /// </summary>
        event EventHandler<int> SelectionChanged;

        /// <summary>
        /// 取消此CAD命令的执行
        /// </summary>
        void Terminate();

        /// <summary>
        /// 是否可以退回
        /// </summary>
        bool CanUndo();

        /// <summary>
        /// 获得对CAD命令的工作窗口的焦点
        /// </summary>
        void Focus();

        /// <summary>
        /// 暂停此CAD命令的执行
        /// </summary>
        void Pause();

        /// <summary>
        /// 重新开始此CAD命令
        /// </summary>
        void Restart();

        /// <summary>
        /// 退回
        /// </summary>
        void Undo();
    }

    /// <summary>
    /// CAD命令接口，用于表示某个可以获取到配置信息的CAD命令窗口
    /// </summary>
    public interface IUIConfig<out TOptions> : IUIConfig
    {
        /// <summary>
        /// 获取CAD命令参数
        /// </summary>
        TOptions GetOptions();
    }
}
