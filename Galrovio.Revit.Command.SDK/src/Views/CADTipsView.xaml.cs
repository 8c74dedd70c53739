/*
 * Window code-behind that keeps the tip text passed in.
 */
using Braletor.Galrovio.UI.Views;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Galrovio.Revit.Plugin.Views
{
    /// <summary>
    /// CADTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CADTipsView : BaseWindow
    {
        public CADTipsView(string tips)
        {
            InitializeComponent();
            // Tips is set after InitializeComponent and raises no change notification.
            Tips = tips;
        }

        public string Tips { get; set; }
    }
}
