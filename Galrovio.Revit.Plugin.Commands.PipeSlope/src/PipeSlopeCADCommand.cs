/*
 * Builds the ribbon button for the pipe slope command and reports its position. CreateUI fills a
 * push button data object that points at this assembly and at the full name of type C. It then
 * gets a push button from that data through the non-public static method createPushButton and
 * gives the button large and small icons made from one resource image. Finally it returns the
 * button's ribbon item, with a video tooltip attached only when the resource lookup yields a byte
 * array. GetIndex returns a fixed slot.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    using System.IO;
    using System.Reflection;
    using Autodesk.Windows;
    using Attributes;
    using Braletor.Galrovio.Revit.UI.Interfaces;
    using Properties;
    using Tools.Extensions;
    using Image = System.Drawing.Image;
    using Size = System.Drawing.Size;
    using UIPushButtonData = Autodesk.Revit.UI.PushButtonData;
    using UIPushButton = Autodesk.Revit.UI.PushButton;
    using C = Commands.PipeSlopeCommand;

    /// <summary>
    /// 水管放坡CAD集成命令类
    /// </summary>
    [CADCommand("{03672FE6-E9EF-40DF-A59B-5D4989866536}")]
    public class PipeSlopeCADCommand : GalrovioCADCommand
    {
        /// <summary>
        /// CAD集成按钮名称
        /// </summary>
        private string ButtonName { get; } = "水管放坡";

        /// <summary>
        /// CAD集成按钮说明
        /// </summary>
        private string ToolTipContent { get; } = "能够对水管设置坡度放坡";

        /// <summary>
        /// 视频工具提示视频资源名
        /// </summary>
        private string ToolTipVideoResourceName { get; } = "slope_tooltip1";

        #region Overrides of GalrovioCADCommand

        /// <summary>
        /// 创建UI
        /// </summary>
        /// <param name="factory">注入器</param>
        /// <param name="parentId">子组件父亲ID</param>
        /// <returns></returns>
        public override RibbonItem CreateUI(IRibbonFactory factory, string parentId)
        {
            // The button's name and text are both ButtonName, and the assembly path plus the
            // type's full name tell Revit which command class to run when the button is pressed.
            UIPushButtonData buttonData = new UIPushButtonData(
                ButtonName,
                ButtonName,
                Assembly.GetExecutingAssembly().Location,
                typeof(C).FullName);
            // The call passes the button data, false and parentId to createPushButton, so the new
            // button is placed under the parent identified by parentId.
            UIPushButton pushButton = typeof(UIPushButtonData)
                .InvokeNonPublicStaticMethod<UIPushButton>("createPushButton", buttonData, false, parentId);
            // Both icons come from the same source image: 32x32 for the large image and 16x16 for
            // the small one, each converted at 96 DPI.
            pushButton.LargeImage = Resources.icon_cad_slope
                .Resize(new Size(32, 32)).AsImageSource(96, 96);
            pushButton.Image = Resources.icon_cad_slope
                .Resize(new Size(16, 16)).AsImageSource(96, 96);
            RibbonItem retItem =
                pushButton.InvokeNonPublicMethod<RibbonItem>("getRibbonItem", null);
            // If the video resource is missing or is not a byte array, the bare ribbon item is
            // returned; otherwise the bytes are wrapped in a MemoryStream and handed to
            // SetToolTip.
            return Resources.ResourceManager.GetObject(ToolTipVideoResourceName) is byte[] bytes
                ? SetToolTip(retItem, ButtonName, ToolTipContent, new MemoryStream(bytes))
                : retItem;
        }

        /// <summary>
        /// 按钮位置
        /// </summary>
        /// <returns></returns>
        public override int GetIndex()
        {
            // The position is a constant, so moving this button means changing this number.
            return 3;
        }
        #endregion
    }
}
