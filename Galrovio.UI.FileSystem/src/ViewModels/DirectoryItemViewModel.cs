using System.Collections.ObjectModel;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
    /// <summary>
    /// Item view model for folders: an entry of the file list and a node of the directory tree.
    /// </summary>
    public class DirectoryItemViewModel : FileSystemItemViewModel
    {
        private bool _isExpanded;
        private ObservableCollection<FileSystemItemViewModel> _items;
        private int _level;
        private DirectoryItemViewModel _parent;

        internal DirectoryItemViewModel(DirectoryItem directory, IFileSystemContext context) : base(directory, context)
        {
            Directory = directory;
        }

        public DirectoryItem Directory { get; }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Depth in the directory tree; the root is 0.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;
                OnPropertyChanged(nameof(Level));
            }
        }

        public DirectoryItemViewModel Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        /// <summary>
        /// The loaded child entries of the tree node; null until loaded.
        /// </summary>
        public ObservableCollection<FileSystemItemViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
    }
}
