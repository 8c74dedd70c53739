namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    /// <summary>
    /// 梁随板支持的板图元类型。
    /// </summary>
    public enum SupportedPlates
    {
        /// <summary>
        /// 楼板。
        /// </summary>
        Floor = 1,

        /// <summary>
        /// 独立基础。
        /// </summary>
        Foundation = 2,

        /// <summary>
        /// 屋顶。
        /// </summary>
        Roof = 3,

        /// <summary>
        /// 坡道。
        /// </summary>
        Ramp = 4
    }
}
