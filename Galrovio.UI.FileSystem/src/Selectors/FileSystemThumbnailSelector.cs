using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Selectors
{
    /// <summary>
    /// Selects the thumbnail image source for a <see cref="FileSystemItemViewModel"/>.
    /// Returns the item's thumbnail if the item is a valid one.
    /// </summary>
    internal class FileSystemThumbnailSelector
        : IThumbnailSelector
    {
        /// <summary>
        /// Converts the given item into a thumbnail image source.
        /// </summary>
        /// <param name="item">
        /// The item to retrieve the thumbnail from.
        /// Expected to be a <see cref="FileSystemItemViewModel"/> with a valid <c>Thumbnail</c> property.
        /// </param>
        /// <returns>
        /// An <see cref="ImageSource"/> representing the thumbnail if available;
        /// otherwise, <c>null</c>.
        /// </returns>
        public ImageSource Select(object item)
        {
            // Any object that is not a file system item view model, including null, yields no
            // thumbnail.
            if (item is FileSystemItemViewModel viewModel)
            {
                // The thumbnail is either a URI string or an image.
                return viewModel.Thumbnail is string uri ? new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute)) : viewModel.Thumbnail as ImageSource;
            }

            return null;
        }
    }
}
