/*
 * A user control that exposes one Geometry dependency property, null by default, for its XAML
 * markup to use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Controls
{
    /// <summary>
    /// SvgImage.xaml 的交互逻辑
    /// </summary>
    public partial class SvgImage : UserControl
    {
        /// <summary>
        /// Plain PropertyMetadata is used, so a new value does not by itself invalidate layout or
        /// rendering.
        /// </summary>
        public static readonly DependencyProperty GeometryProperty = DependencyProperty.Register(
            "Geometry", typeof (Geometry), typeof (SvgImage), new PropertyMetadata(default(Geometry)));

        public SvgImage()
        {
            // This loads the XAML-defined content and must run before the control is used.
            InitializeComponent();
        }

        public Geometry Geometry
        {
            get { return (Geometry) GetValue(GeometryProperty); }
            set { SetValue(GeometryProperty, value); }
        }
    }
}
