/*
 * View model for a file entry whose display name drops the extension from the model's name.
 */
using Braletor.Galrovio.Tools.OS;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
    public class FileItemViewModel : FileSystemItemViewModel
    {
        internal FileItemViewModel(FileItem file, IFileSystemContext context) : base(file, context)
        {
            File = file;
        }

        public FileItem File { get; }

        protected override void RefreshDisplayName()
        {
            // Runs from the base constructor before File is assigned, so it must read Model rather
            // than File.
            DisplayName = new FileName(Model.Name).NameWithoutExtension;
        }
    }
}
