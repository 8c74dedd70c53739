using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// Internal async-only subset of IImageSourceProvider, with the same signatures and the same
    /// contravariant parameter.
    /// </summary>
    internal interface IAsyncImageSourceProvider<in TParameter>
    {
        /// <summary>
        /// returns a value indicating a scaled down version of an image exists.
        /// </summary>
        Task<bool> HasThumbnailAsync(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// provides an ImageSource of a scaled down version of an image.
        /// </summary>
        Task<ImageSource> ProvideImageSourceAsync(TParameter parameter, Size size, string name = null);
    }
}
