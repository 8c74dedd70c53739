using System;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// 数据验证接口
    /// </summary>
    public interface IGalrovioValueValidate
    {
        /// <summary>
        /// 验证是否为相应数据类型
        /// </summary>
        /// <param name="value">需检查的数据</param>
        /// <param name="type">目标数据类型</param>
        /// <returns></returns>
        bool Validate(object value, Type type);
    }
}
