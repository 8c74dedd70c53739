using Autodesk.Windows;
using Braletor.Galrovio.Revit.UI.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.Interfaces
{
    /// <summary>
    /// CAD命令接口，表示一个可以创建自定义命令UI的CAD命令
    /// </summary>
    public interface ICADCommand
    {
        /// <summary>
        /// Builds this command's ribbon item under the item identified by parentId.
        /// </summary>
        RibbonItem CreateUI(IRibbonFactory factory, string parentId);

        int GetIndex();
    }
}
