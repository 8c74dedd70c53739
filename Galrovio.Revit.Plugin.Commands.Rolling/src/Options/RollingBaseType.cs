namespace Braletor.Galrovio.Revit.Plugin.Commands.Options
{
    /// <summary>
    /// Values start at 1, so a default zero value matches none of the named members.
    /// </summary>
    public enum RollingBaseType
    {
        /// <summary>
        /// 单基准
        /// </summary>
        Unilateral = 1,

        /// <summary>
        /// 双基准
        /// </summary>
        Bilateral = 0x02,

        /// <summary>
        /// 多基准
        /// </summary>
        Multilateral = 3
    }
}
