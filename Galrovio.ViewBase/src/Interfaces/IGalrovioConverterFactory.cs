using System;
using System.Windows.Data;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// GalroVio值转换器转换器接口
    /// </summary>
    public interface IGalrovioConverterFactory
    {
        /// <summary>
        /// 获取合适的转换器
        /// </summary>
        /// <param name="type">目标类型</param>
        /// <returns>相应类型值转换器</returns>
        IValueConverter GetConverter(Type type);
    }
}
