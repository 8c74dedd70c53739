using System;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// 交互页面模型接口
    /// </summary>
    public interface IViewModel : IRefreshable
    {
        /// <summary>
        /// 页面指引的唯一标识
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 页面指引名字/标题
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 交互内容对象
        /// </summary>
        IView View { get; set; }

        /// <summary>
        /// 获取页面指引属性集
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <returns>属性集</returns>
        object GetProperty(string propertyName);

        /// <summary>
        /// These pair with IView's Initialized, Loaded and Unloaded events. WPF can raise Loaded
        /// and Unloaded more than once for the same element, so implementations should tolerate
        /// repeated calls.
        /// </summary>
        void OnInitialized();

        void OnLoaded();
        
        void OnUnloaded();

        /// <summary>
        /// 设置指引属性集中的值
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <param name="value">属性值</param>
        void SetProperty(string propertyName, object value);

        /// <summary>
        /// 新线程执行某任务
        /// </summary>
        /// <param name="action">执行的任务方法</param>
        void TryInvoke(Action action);
    }
}
