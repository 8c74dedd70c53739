/*
 * Bindable wrapper around a FileSystemItem, used as the base for file, directory and operation
 * entries. The display name is derived from the model whenever the model is set or renamed,
 * selection is read from the context by Id, and equality and hashing both use Id. Setting
 * TagOperationService starts an asynchronous load of TagOperations. Reading Thumbnail while the
 * model has none starts an asynchronous fetch that writes back through the setter, so bindings
 * update. Create chooses the subclass from the item's runtime type.
 */
using System;
using System.Linq;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
    public abstract class FileSystemItemViewModel : SelectableObject, IDisposable
    {
        private string _displayName;
        private bool _isEditing;
        private OperationEntity[] _tagOperations;
        private IOperationService _tagOperationService;
        private FileSystemItem _model;

        protected FileSystemItemViewModel(FileSystemItem item, IFileSystemContext context)
        {
            Model = item;
            Context = context;
        }

        internal void RefreshSelection()
        {
            // A null result from the context counts as not selected.
            IsSelected = Context.GetSelectedItems()?.Any(item => item.Id == Id) == true;
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                OnPropertyChanged(nameof(DisplayName));
            }
        }

        public IFileSystemContext Context { get; }
        public EntityId Id => Model.Id;

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                _isEditing = value;
                OnPropertyChanged(nameof(IsEditing));
            }
        }

        public FileSystemItem Model
        {
            get { return _model; }
            private set
            {
                _model = value;
                // The null check lets Dispose clear the model without calling RefreshDisplayName.
                // Because that call is virtual and made from the constructor, an override runs
                // before the derived constructor body.
                if (_model != null)
                {
                    RefreshDisplayName();
                }
            }
        }

        public string Name
        {
            get { return Model.Name; }
            set
            {
                Model.Name = value;
                RefreshDisplayName();
                OnPropertyChanged(nameof(Name));
            }
        }

        public OperationEntity[] TagOperations
        {
            get { return _tagOperations; }
            set
            {
                _tagOperations = value;
                OnPropertyChanged(nameof(TagOperations));
            }
        }

        public IOperationService TagOperationService
        {
            get { return _tagOperationService; }
            set
            {
                _tagOperationService = value;
                // No change notification is raised for the service itself; setting it to null
                // clears TagOperations.
                RefreshTagOperations();
            }
        }

        public object Thumbnail
        {
            get
            {
                // The fetch is not awaited, so this read returns null and the value arrives later
                // through the setter; each read made while it is still null starts another fetch.
                if (Model.Thumbnail == null)
                {
                    RefreshThumbnail();
                }

                return Model.Thumbnail;
            }
            set
            {
                Model.Thumbnail = value;
                OnPropertyChanged(nameof(Thumbnail));
            }
        }

        public void Dispose()
        {
            // Only the model reference is cleared, and Name, Id and Thumbnail all read Model.
            Model = null;
        }

        public static FileSystemItemViewModel Create(FileSystemItem item, IFileSystemContext context, IOperationService tagOperationService = null)
        {
            switch (item)
            {
                case DirectoryItem directory:
                    // The object initializer sets the service after construction, which starts the
                    // tag operation load.
                    return new DirectoryItemViewModel(directory, context) {TagOperationService = tagOperationService};
                case FileItem file:
                    return new FileItemViewModel(file, context) {TagOperationService = tagOperationService};
            }

            // A null item, or any type other than DirectoryItem and FileItem, gives null.
            return null;
        }

        public override bool Equals(object obj)
        {
            switch (obj)
            {
                case FileSystemItemViewModel item:
                    // Two items of any subclasses with the same Id compare equal, which matches
                    // GetHashCode.
                    return Id.Equals(item.Id);
            }

            return false;
        }

        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Name;

        /// <summary>
        /// Returning null here means a failed fetch leaves Thumbnail null, so the next read tries
        /// again.
        /// </summary>
        protected virtual System.Windows.Media.ImageSource GetDefaultThumbnail() => null;

        protected virtual void RefreshDisplayName()
        {
            DisplayName = Model.Name;
        }

        /// <summary>
        /// async void: exceptions from GetOperations are caught and logged here, and overlapping calls can
        /// finish out of order, so the last one to complete sets TagOperations.
        /// </summary>
        private async void RefreshTagOperations()
        {
            try
            {
                TagOperations = TagOperationService == null
                    ? null
                    : await TagOperationService.GetOperations(Context);
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private async void RefreshThumbnail()
        {
            try
            {
                // Without a file system the method returns quietly and the thumbnail stays null.
                var fileSystem = Context.GetFileSystem();
                if (fileSystem == null)
                {
                    return;
                }

                try
                {
                    Info($"try to get thumbnail Uri of item '{Name}'");

                    // Files ask for 100 by 100 and everything else for 128 by 128. A URI that is
                    // not blank is stored as the thumbnail, which is typed object, and ends the
                    // method.
                    var uri = await fileSystem.GenerateThumbnailUri(Model, Model is FileItem
                                                                               ? new System.Windows.Size(100, 100)
                                                                               : new System.Windows.Size(128, 128));
                    if (!string.IsNullOrWhiteSpace(uri))
                    {
                        Thumbnail = uri;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the URI step is logged and falls through to the ImageSource
                    // attempt.
                    Error(ex);
                }

                Info($"fail to get thumbnail Uri of item '{Name}'");
                Info($"try to get thumbnail ImageSource of item '{Name}'");


                // Uses the result's Data or, when that is null, the subclass default; a null here
                // leaves Thumbnail unchanged.
                var image = (await fileSystem.GenerateThumbnail(Model, Model is FileItem
                                                                           ? new System.Windows.Size(100, 100)
                                                                           : new System.Windows.Size(128, 128))).Data ?? GetDefaultThumbnail();

                if (image != null)
                {
                    Thumbnail = image;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }
    }
}
