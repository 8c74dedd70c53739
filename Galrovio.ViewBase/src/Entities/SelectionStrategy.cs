namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// 元素筛选策略
    /// </summary>
    public enum SelectionStrategy
    {
        /// <summary>
        /// 元素全部在筛选条件内
        /// </summary>
        Containing = 0,
        /// <summary>
        /// 元素包含或者穿过筛选条件
        /// </summary>
        Intersecting = 1,
        /// <summary>
        /// 元素中的某一部分满足筛选条件
        /// </summary>
        Mixing = 2
    }
}
