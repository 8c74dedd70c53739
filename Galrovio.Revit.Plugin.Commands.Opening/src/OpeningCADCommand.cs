/*
 * Registers the opening feature's processor, cutter, opening-data and symbol-provider services as
 * container singletons, then builds the ribbon push button that launches OpeningCommand. CreateUI
 * does the registration before it builds the button. The button is made by calling
 * createPushButton on PushButtonData through InvokeNonPublicStaticMethod, and getRibbonItem then
 * turns it into the Autodesk.Windows ribbon item the caller receives.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    #region Using
    using Attributes;
    using Autodesk.Revit.UI;
    using Autodesk.Windows;
    using Commands;
    using Interfaces;
    using Processors;
    using Properties;
    using Tools.Extensions;

    using Cutters;

    using Braletor.Galrovio.Revit.UI.Interfaces;

    using Braletor.Galrovio.Tools.IoC.Extensions;

    using OpeningDatas;

    using Providers;

    using System.Reflection;
    using System.Windows.Controls;

    #endregion

    [CADCommandAttribute("{6CCAE02C-A822-429B-8F42-3384BA928E69}")]
    public class OpeningCADCommand : GalrovioCADCommand
    {
        private string ButtonName { get; } = "一键开洞";

        private string ToolTipContent { get; } = "快速在管线穿越建筑构件处进行开洞\r\n支持墙、梁、楼板、天花、屋面，水管、风管、桥架及多管开洞";

        public override Autodesk.Windows.RibbonItem CreateUI(IRibbonFactory factory, string parentId)
        {
            // Each interface maps to one shared instance of the named class, and this happens
            // every time CreateUI runs.
            Container.Singleton<IGeneralOpeningProcessor, GeneralOpeningProcessor>();
            Container.Singleton<IOpeningCutter, OpeningCutterFactory>();
            Container.Singleton<IOpeningDataFactory, OpeningDataFactory>();
            Container.Singleton<IOpeningSymbolProvider, OpeningSymbolProviderFactory>();

            // The button's internal name and its visible text are the same string, and clicking it
            // runs OpeningCommand from this assembly's file.
            var pushButtonData = new PushButtonData(ButtonName, ButtonName, Assembly.GetExecutingAssembly().Location, typeof(OpeningCommand).FullName);
            var pushButton = typeof(PushButtonData).InvokeNonPublicStaticMethod<PushButton>("createPushButton", new object[] { pushButtonData, false, parentId });
            // One icon resource is scaled to 32×32 for the large image and 16×16 for the small
            // one, both at 96 dpi.
            pushButton.LargeImage = Resources.icon_cad_opening.Resize(new System.Drawing.Size(32, 32)).AsImageSource(dpiX: 96, dpiY: 96);
            pushButton.Image = Resources.icon_cad_opening.Resize(new System.Drawing.Size(16, 16)).AsImageSource(dpiX: 96, dpiY: 96);
            pushButton.ToolTip = ToolTipContent;
            return pushButton.InvokeNonPublicMethod<Autodesk.Windows.RibbonItem>("getRibbonItem", new object[] { });
        }

        public override int GetIndex() => 4;
    }
}
