/*
 * String constants for the pager control: resource keys naming its default templates, and pack
 * URIs that locate its XAML resource dictionaries inside the Galrovio.ViewBase assembly.
 */
using System.Windows;

namespace Braletor.Galrovio.UI.Controls.PagerControl
{
    public static class Constants
    {
        public const string KeyOfDefaultFoldedPagesTemplate = "DefaultFoldedPagesTemplate";
        public const string KeyOfDefaultPrePageButtonTemplate = "DefaultPrePageButtonTemplate";
        public const string KeyOfDefaultPosPageButtonTemplate = "DefaultPosPageButtonTemplate";
        public const string KeyOfDefaultPerPageButtonTemplate = "DefaultPerPageButtonTemplate";
        public const string KeyOfDefaultGoToPageButtonTemplate = "DefaultGoToPageButtonTemplate";

        /// <summary>
        /// Pack URI into a referenced assembly; the path after component/ has to match where the
        /// XAML file sits in that project.
        /// </summary>
        public const string UriOfDefaultTemplates =
            "pack://application:,,,/Galrovio.ViewBase;component/Controls/PagerControl/DefaultTemplates.xaml";

        public const string UriOfSkeleton =
            "pack://application:,,,/Galrovio.ViewBase;component/Controls/PagerControl/Skeleton.xaml";
    }
}
