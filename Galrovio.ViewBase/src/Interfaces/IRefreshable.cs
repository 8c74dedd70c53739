/*
 * Declares two refresh operations, one general and one returning to the first page.
 */
namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// 程序内部元素引用的接口
    /// </summary>
    public interface IRefreshable
    {
        void Refresh();
        void RefreshToFirstPage();
    }
}
