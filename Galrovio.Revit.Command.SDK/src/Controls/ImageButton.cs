/*
 * A Button that carries an image and a caption as dependency properties, so templates and bindings
 * can show both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Braletor.Galrovio.Revit.Plugin.Controls
{
    public class ImageButton : Button
    {
        #region Dependency Properties
        /// <summary>
        /// No default metadata, so the image is null until one is set.
        /// </summary>
        public static readonly DependencyProperty DisplayImageProperty =
                DependencyProperty.Register(nameof(DisplayImage), typeof(ImageSource), typeof(ImageButton));

        /// <summary>
        /// The default caption is the literal text "ImageButton", which appears when no DisplayText
        /// is bound or set.
        /// </summary>
        public static readonly DependencyProperty DisplayTextProperty =
                DependencyProperty.Register(nameof(DisplayText), typeof(string), typeof(ImageButton), new PropertyMetadata(nameof(ImageButton)));
        #endregion

        #region Dependency Properties CLR Accesors
        public ImageSource DisplayImage
        {
            get { return (ImageSource)GetValue(DisplayImageProperty); }
            set { SetValue(DisplayImageProperty, value); }
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
            set { SetValue(DisplayTextProperty, value); }
        }
        #endregion
    }
}
