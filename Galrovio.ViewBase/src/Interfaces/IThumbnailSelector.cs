using System.Windows.Media;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// 当前项的缩略图提供
    /// </summary>
    public interface IThumbnailSelector
    {
        /// <summary>
        /// 获取当前项的缩略图
        /// </summary>
        /// <param name="item">当前项</param>
        /// <returns></returns>
        ImageSource Select(object item);
    }
}
