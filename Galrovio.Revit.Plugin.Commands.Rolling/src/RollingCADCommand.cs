/*
 * Adds the rolling tool's button to a Revit ribbon panel and wires it to the command and
 * availability classes in this assembly. CreateUI first registers the rolling processor as a
 * singleton in the container. It then builds the push button and sets its icons. A tooltip with
 * video content is attached only when the resource yields bytes.
 */
using System.Drawing;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Braletor.Galrovio.Revit.Plugin.Attributes;
using Braletor.Galrovio.Revit.Plugin.Commands.Commands;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Processors;
using Braletor.Galrovio.Revit.UI.Interfaces;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.IoC.Extensions;
using RibbonItem = Autodesk.Windows.RibbonItem;

namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    [CADCommand("{57F8CFA3-8373-4E6C-B858-DDC7050ECE98}")]
    public class RollingCADCommand:GalrovioCADCommand
    {

        private string ButtonName { get; } = "管线弯翻";

        private string ToolTipContent { get; } =
            "快速实现多种角度管线翻弯、避让操作\r\n支持风管、水管、桥架、线管";

        private string ToolTipVideoResourceName { get; } = "rolling_tooltip1";

        public override RibbonItem CreateUI(IRibbonFactory factory, string parentId)
        {
            // The processor mapping is registered as a singleton each time CreateUI runs, before
            // the button exists.
            Container.Singleton<IMEPCurveRollingProcessor, MEPCurveRollingProcessor>();

            PushButtonData pbData = new PushButtonData(ButtonName, ButtonName, System.Reflection.Assembly.GetExecutingAssembly().Location, typeof(MEPCurveRollingCommand).FullName);
            pbData.AvailabilityClassName = typeof(MEPCurveRollingCommandAvailability).FullName;
            // The button is created through a non-public static method of PushButtonData, called
            // by name with the button data, a false flag and the parent id.
            PushButton pb = typeof(PushButtonData).InvokeNonPublicStaticMethod<PushButton>("createPushButton", pbData, false, parentId);

            Image iconPlugin = Properties.Resources.icon_cad_rolling;
            // One source icon is scaled to 32×32 for the large image and to 16×16 for the small
            // one, and both are converted at 96 dpi.
            var iconLarge = iconPlugin.Resize(new Size(32, 32));
            var iconSmall = iconPlugin.Resize(new Size(16, 16));
            pb.LargeImage = iconLarge.AsImageSource(96, 96);
            pb.Image = iconSmall.AsImageSource(96, 96);

            RibbonItem ri = pb.InvokeNonPublicMethod<RibbonItem>("getRibbonItem");
            var dataObject = Properties.Resources.ResourceManager.GetObject(ToolTipVideoResourceName);
            var bytes = dataObject as byte[];
            // If the resource is missing or isn't a byte array, the ribbon item is returned
            // without the custom tooltip.
            if (bytes == null)
                return ri;

            var memoryStream = new System.IO.MemoryStream(bytes);

            return SetToolTip(ri, ButtonName, ToolTipContent, memoryStream);
        }

        public override int GetIndex()
        {
            return 2;
        }
    }
}
