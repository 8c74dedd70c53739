using System;
using System.Windows.Data;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.Attributes
{
    /// <summary>
    /// 属性设置特性(for GalroVio)
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GalrovioInputPropertyAttribute : GalrovioInputAttribute
    {
        /// <summary>
        /// 属性参数类型
        /// </summary>
        public GalrovioInputType Type { get; set; } = GalrovioInputType.Text;

        /// <summary>
        /// 是否允许属性为空
        /// </summary>
        public bool AllowEmpty { get; set; } = true;

        /// <summary>
        /// 属性是否可用
        /// </summary>
        public bool Enable { get; set; } = true;

        /// <summary>
        /// 不合法属性转换器
        /// </summary>
        public IValueConverter Converter { get; set; }
    }
}
