using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Interfaces
{
    /// <summary>
    /// TParameter is contravariant, so a provider for a base type can serve derived parameters.
    /// Each lookup has a sync and an async form. The async forms also cover URI results. The
    /// optional name defaults to null.
    /// </summary>
    public interface IImageSourceProvider<in TParameter>
    {
        /// <summary>
        /// returns a value indicating a scaled down version of an image exists.
        /// </summary>
        bool HasThumbnail(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// returns a value indicating a scaled down version of an image exists.
        /// </summary>
        Task<bool> HasThumbnailAsync(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// returns a value indicating a scaled down version of an image exists.
        /// </summary>
        Task<bool> HasThumbnailUriAsync(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// provides an ImageSource of a scaled down version of an image.
        /// </summary>
        ImageSource ProvideImageSource(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// provides an ImageSource of a scaled down version of an image.
        /// </summary>
        Task<ImageSource> ProvideImageSourceAsync(TParameter parameter, Size size, string name = null);

        /// <summary>
        /// provides an image uri of a scaled down version of an image.
        /// </summary>
        Task<string> ProvideImageUriAsync(TParameter parameter, Size size, string name = null);
    }
}
