using System;

namespace Braletor.Galrovio.UI.Attributes
{
    /// <summary>
    /// 交互页面的特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TargetViewAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewType">目标ViewType</param>
        public TargetViewAttribute(Type viewType)
        {
            // The type is not checked here; it may be null or any type.
            this.ViewType = viewType;
        }

        /// <summary>
        /// 目标页面类型
        /// </summary>
        public Type ViewType { get; }
    }
}
