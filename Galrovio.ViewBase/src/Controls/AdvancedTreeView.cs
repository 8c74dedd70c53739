using System.Windows.Controls;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// 文件浏览器目录树所用的树视图。
    /// </summary>
    public class AdvancedTreeView : TreeView
    {
    }
}
