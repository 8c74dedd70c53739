namespace Braletor.Galrovio.UI.Entities
{
    /// <summary>
    /// 枚举 GalroVio 设置项参数类型
    /// </summary>
    public enum GalrovioInputType
    {
        /// <summary>
        /// 文本类型
        /// </summary>
        Text = 1,
        /// <summary>
        /// 文件类型
        /// </summary>
        File = 2,
        /// <summary>
        /// 文件夹类型
        /// </summary>
        Directory = 3,
        /// <summary>
        /// 布尔类型
        /// </summary>
        Check = 4,
    }
}
