using System;

namespace Braletor.Galrovio.UI.Attributes
{
    /// <summary>
    /// 属性设置特性(for GalroVio)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GalrovioInputAttribute : Attribute
    {
        /// <summary>
        /// 属性用途描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 属性名
        /// </summary>
        public string Label { get; set; }
    }
}
