/*
 * Builds the ribbon push button for the command. PushButtonData aimed at BeamFollowPlateCommand in
 * the executing assembly becomes a PushButton through a non-public static factory, gets 32- and
 * 16-pixel icons and the tooltip, and the underlying ribbon item is then pulled out through
 * another non-public method.
 */
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Braletor.Galrovio.Revit.Plugin.Attributes;
using Braletor.Galrovio.Revit.Plugin.Commands.Commands;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;
using Braletor.Galrovio.Revit.UI.Interfaces;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    [CADCommand("{16D46366-5F13-450E-950C-7D88822CBB04}")]
    class BeamFollowPlateCADCommand : GalrovioCADCommand
    {
        public string ButtonName { get; } = "梁随板";

        public string TooltipContent { get; } = "快速进行梁对齐楼板、屋顶、坡道";

        public override Autodesk.Windows.RibbonItem CreateUI(IRibbonFactory factory, string parentId)
        {
            var data = new PushButtonData(ButtonName, ButtonName
                , System.Reflection.Assembly.GetExecutingAssembly().Location
                , typeof(BeamFollowPlateCommand).FullName
                );
            // The reflective call passes the data, false and the parent id positionally, so they
            // must match the order the non-public createPushButton expects.
            var item = typeof(PushButtonData).InvokeNonPublicStaticMethod<PushButton>("createPushButton", data, false, parentId);
            item.LargeImage = Resources.icon_cad_beam_follow_plate
                .Resize(new System.Drawing.Size(32, 32))
                .AsImageSource(96, 96)
                ;
            item.Image = Resources.icon_cad_beam_follow_plate
                .Resize(new System.Drawing.Size(16, 16))
                .AsImageSource(96, 96)
                ;
            item.ToolTip = TooltipContent;
            // The caller receives the Autodesk.Windows ribbon item, not the PushButton built here.
            return item.InvokeNonPublicMethod<Autodesk.Windows.RibbonItem>("getRibbonItem");
        }

        public override int GetIndex()
        {
            return 5;
        }
    }
}
