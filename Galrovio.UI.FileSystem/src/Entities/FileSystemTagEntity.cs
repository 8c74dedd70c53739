using System.Windows.Media;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// A file system tag.
    /// </summary>
    class FileSystemTagEntity
    {
        /// <summary>
        /// Gets the name of the file system tag.
        /// </summary>
        internal string Name { get; set; }
        /// <summary>
        /// Gets the icon of the file system tag.
        /// </summary>
        internal ImageSource Icon { get; set; }
    }
}
