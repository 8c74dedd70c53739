namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// 用于适配按钮状态的接口
    /// </summary>
    /// <typeparam name="T">按钮状态对象</typeparam>
    public interface IUIState<T>
    {
        /// <summary>
        /// 非激活状态
        /// </summary>
        T Normal { get; }

        /// <summary>
        /// 激活状态
        /// </summary>
        T Active { get; }

        /// <summary>
        /// 禁用状态
        /// </summary>
        T Disabled { get; }
    }
}
