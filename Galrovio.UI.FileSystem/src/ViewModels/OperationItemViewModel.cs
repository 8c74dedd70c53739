/*
 * Entry for an OperationItem that keeps the typed item in Operation and otherwise behaves like any
 * file-system item view model.
 */
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
    public class OperationItemViewModel : FileSystemItemViewModel
    {
        public OperationItemViewModel(OperationItem item, IFileSystemContext context) : base(item, context)
        {
            Operation = item;
        }

        public OperationItem Operation { get; }
    }
}
