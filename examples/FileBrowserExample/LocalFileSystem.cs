using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace FileBrowserExample
{
    /// <summary>
    /// The browser's file system over a local folder: an item's id is its full path.
    /// </summary>
    public class LocalFileSystem : IFileSystem
    {
        private readonly string _root;

        public LocalFileSystem(string root)
        {
            _root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
        }

        public event EventHandler Reset;

        public Task<ResultWrapper> CanAccess(FileSystemItem item, FileSystemAccess accessType) => CanAccess(item.Id, accessType);

        public Task<ResultWrapper> CanAccess(EntityId itemId, FileSystemAccess accessType) => Run(() =>
        {
            var path = itemId.ToString();
            if (Directory.Exists(path))
            {
                Directory.EnumerateFileSystemEntries(path).FirstOrDefault();
            }
            else
            {
                File.Open(path, FileMode.Open, accessType == FileSystemAccess.Read ? FileAccess.Read : FileAccess.ReadWrite).Dispose();
            }
        });

        public Task<ResultWrapper> Execute(EntityId itemId) => Run(() => { Process.Start(itemId.ToString()); });

        public Task<ResultWrapper> Execute(FileItem file) => Execute(file.Id);

        public Task<ResultWrapper> Exists(FileSystemItem item) => Exists(item.Id);

        public Task<ResultWrapper> Exists(EntityId itemId)
        {
            var path = itemId.ToString();
            return Task.FromResult(new ResultWrapper(File.Exists(path) || Directory.Exists(path) ? Result.Success : Result.FAILURE));
        }

        public Task<ResultWrapper<ImageSource>> GenerateThumbnail(FileSystemItem item, Size size) => GenerateThumbnail(item.Id, size);

        /// <summary>
        /// A file's thumbnail is the icon of its type; a directory has none.
        /// </summary>
        public Task<ResultWrapper<ImageSource>> GenerateThumbnail(EntityId itemId, Size size) => Run<ImageSource>(() =>
        {
            using (var icon = System.Drawing.Icon.ExtractAssociatedIcon(itemId.ToString()))
            {
                var image = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                image.Freeze();
                return image;
            }
        });

        public Task<string> GenerateThumbnailUri(FileSystemItem item, Size size) => GenerateThumbnailUri(item.Id, size);

        public Task<string> GenerateThumbnailUri(EntityId itemId, Size size) => Task.FromResult<string>(null);

        public Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive) => GetParent(item.Id, recursive);

        /// <summary>
        /// The direct parent, or with recursive all ancestors from the root down; none for the root.
        /// </summary>
        public Task<ResultWrapper<DirectoryItem[]>> GetParent(EntityId itemId, bool recursive) => Run(() =>
        {
            var parents = Ancestors(itemId.ToString()).Select(path => (DirectoryItem)Item(path)).ToArray();
            return recursive ? parents.Reverse().ToArray() : parents.Take(1).ToArray();
        });

        public Task<ResultWrapper<DirectoryItem>> GetRootDirectory() => Run(() => (DirectoryItem)Item(_root));

        public Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options) => ListItems(directory.Id, options);

        /// <summary>
        /// The directory's entries, directories first; with a pattern, the entries below it whose names contain the pattern.
        /// </summary>
        public Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(EntityId directoryId, ListItemOptions options) => Run(() =>
        {
            var path = directoryId.ToString();
            var search = string.IsNullOrEmpty(options.Pattern) ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
            var pattern = string.IsNullOrEmpty(options.Pattern) ? "*" : $"*{options.Pattern}*";
            var entries = Directory.GetDirectories(path, pattern, search).OrderBy(p => p)
                .Concat(options.IsForDirectoryTree ? new string[0] : Directory.GetFiles(path, pattern, search).OrderBy(p => p)).ToArray();
            var page = entries.Skip((options.Page.Page - 1) * options.Page.PageCapacity).Take(options.Page.PageCapacity);
            return new FileSystemItemCollectionEntity(page.Select(Item), entries.Length);
        });

        public Task<ResultWrapper> ViewDetail(EntityId itemId) => Run(() => { Process.Start("explorer.exe", $"/select,\"{itemId}\""); });

        public Task<ResultWrapper> ViewDetail(FileSystemItem item) => ViewDetail(item.Id);

        public Task<ResultWrapper<FileSystemItem>> Copy(FileSystemItem sourceItem, DirectoryItem destinationDirectory, bool overwrite) => Copy(sourceItem.Id, destinationDirectory.Id, overwrite);

        public Task<ResultWrapper<FileSystemItem>> Copy(EntityId sourceItemId, EntityId destinationDirectoryId, bool overwrite) => Run(() => CopyItem(sourceItemId.ToString(), destinationDirectoryId.ToString(), overwrite));

        public Task<ResultWrapper<FileSystemItem[]>> Copy(FileSystemItem[] sourceItems, DirectoryItem destinationDirectory, bool overwrite) => Copy(sourceItems.Select(item => item.Id).ToArray(), destinationDirectory.Id, overwrite);

        public Task<ResultWrapper<FileSystemItem[]>> Copy(EntityId[] sourceItemIds, EntityId destinationDirectoryId, bool overwrite) =>
            Run(() => sourceItemIds.Select(id => CopyItem(id.ToString(), destinationDirectoryId.ToString(), overwrite)).ToArray());

        public Task<ResultWrapper> Delete(FileSystemItem[] items) => Delete(items.Select(item => item.Id).ToArray());

        public Task<ResultWrapper> Delete(EntityId[] itemIds) => Run(() =>
        {
            foreach (var path in itemIds.Select(id => id.ToString()))
            {
                if (Directory.Exists(path)) Directory.Delete(path, true);
                else File.Delete(path);
            }
        });

        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(DirectoryItem parent, string name) => MakeDirectory(parent.Id, name);

        public Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name) => Run(() =>
        {
            var path = FreePath(Path.Combine(parentId.ToString(), name));
            Directory.CreateDirectory(path);
            return (DirectoryItem)Item(path);
        });

        public Task<ResultWrapper> Move(FileSystemItem source, DirectoryItem target, bool overwrite) => Move(source.Id, target.Id, overwrite);

        public Task<ResultWrapper> Move(EntityId sourceId, EntityId targetId, bool overwrite) => Move(new[] { sourceId }, targetId, overwrite);

        public Task<ResultWrapper> Move(FileSystemItem[] sources, DirectoryItem target, bool overwrite) => Move(sources.Select(item => item.Id).ToArray(), target.Id, overwrite);

        public Task<ResultWrapper> Move(EntityId[] sourceIds, EntityId targetId, bool overwrite) => Run(() =>
        {
            foreach (var source in sourceIds.Select(id => id.ToString()))
            {
                MovePath(source, Path.Combine(targetId.ToString(), Path.GetFileName(source)), overwrite);
            }

            ResetLater();
        });

        public Task<ResultWrapper> Rename(FileSystemItem item, string newName) => Rename(item.Id, newName);

        public Task<ResultWrapper> Rename(EntityId itemId, string newName) => Run(() =>
        {
            var path = itemId.ToString();
            MovePath(path, Path.Combine(Path.GetDirectoryName(path), newName), false);
            ResetLater();
        });

        public void Store(DirectoryItem target, string[] filePaths) => Store(target.Id, filePaths);

        public void Store(EntityId targetId, string[] filePaths)
        {
            foreach (var file in filePaths)
            {
                File.Copy(file, Path.Combine(targetId.ToString(), Path.GetFileName(file)), true);
            }
        }

        public void Store(DirectoryItem target, string folderPath, string pattern) => Store(target.Id, folderPath, pattern);

        /// <summary>
        /// Copies the folder's files that match the pattern, keeping their places below the folder.
        /// </summary>
        public void Store(EntityId targetId, string folderPath, string pattern)
        {
            var folder = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar);
            var target = Path.Combine(targetId.ToString(), Path.GetFileName(folder));
            foreach (var file in Directory.GetFiles(folder, pattern, SearchOption.AllDirectories))
            {
                var destination = Path.Combine(target, file.Substring(folder.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
        }

        public Task<ResultWrapper<bool>> CanCopyTo(FileSystemItem[] items, DirectoryItem directory) => Yes();

        public Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items) => Yes();

        public Task<ResultWrapper<bool>> CanMakeDirectory(DirectoryItem parent, DirectoryItem directory) => Yes();

        public Task<ResultWrapper<bool>> CanMoveTo(FileSystemItem[] items, DirectoryItem directory) => Yes();

        public Task<ResultWrapper<bool>> CanRename(FileSystemItem item) => Yes();

        public Task<ResultWrapper<bool>> CanUploadTo(DirectoryItem directory) => Yes();

        public Task<ResultWrapper<bool>> CanViewDetail(FileSystemItem item) => Yes();

        private static Task<ResultWrapper<bool>> Yes() => Task.FromResult(new ResultWrapper<bool>(Result.Success, true));

        private static Task<ResultWrapper> Run(Action action)
        {
            try
            {
                action();
                return Task.FromResult(new ResultWrapper(Result.Success));
            }
            catch (Exception)
            {
                return Task.FromResult(new ResultWrapper(Result.FAILURE));
            }
        }

        private static Task<ResultWrapper<T>> Run<T>(Func<T> func)
        {
            try
            {
                return Task.FromResult(new ResultWrapper<T>(Result.Success, func()));
            }
            catch (Exception)
            {
                return Task.FromResult(new ResultWrapper<T>(Result.FAILURE));
            }
        }

        /// <summary>
        /// The directories above the path up to the root, nearest first.
        /// </summary>
        private string[] Ancestors(string path)
        {
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            var parents = new System.Collections.Generic.List<string>();
            while (!string.Equals(full, _root, StringComparison.OrdinalIgnoreCase) && (full = Path.GetDirectoryName(full)) != null)
            {
                parents.Add(full);
            }

            return parents.ToArray();
        }

        private static FileSystemItem Item(string path)
        {
            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);
                return new DirectoryItem(new EntityId(path)) { Name = directory.Name, CreateTime = directory.CreationTime, UpdateTime = directory.LastWriteTime };
            }

            var file = new FileInfo(path);
            return new FileItem(new EntityId(path)) { Name = file.Name, Size = file.Length, CreateTime = file.CreationTime, UpdateTime = file.LastWriteTime };
        }

        /// <summary>
        /// Copies a file or a directory into the directory; a copy into its own directory gets a free name.
        /// </summary>
        private static FileSystemItem CopyItem(string source, string directory, bool overwrite)
        {
            var destination = Path.Combine(directory, Path.GetFileName(source));
            if (string.Equals(Path.GetDirectoryName(source), directory, StringComparison.OrdinalIgnoreCase))
            {
                destination = FreePath(destination);
            }

            if (Directory.Exists(source))
            {
                foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    var target = Path.Combine(destination, file.Substring(source.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, overwrite);
                }

                Directory.CreateDirectory(destination);
            }
            else
            {
                File.Copy(source, destination, overwrite);
            }

            return Item(destination);
        }

        /// <summary>
        /// Ids are paths, but the browser keeps a renamed or moved item's old id: once the command is done, it reloads.
        /// </summary>
        private void ResetLater() => Application.Current.Dispatcher.BeginInvoke(new Action(() => Reset?.Invoke(this, EventArgs.Empty)));

        private static void MovePath(string source, string destination, bool overwrite)
        {
            if (Directory.Exists(source))
            {
                if (overwrite && Directory.Exists(destination)) Directory.Delete(destination, true);
                Directory.Move(source, destination);
            }
            else
            {
                if (overwrite && File.Exists(destination)) File.Delete(destination);
                File.Move(source, destination);
            }
        }

        /// <summary>
        /// The path, or the first "name (n).ext" beside it that does not exist.
        /// </summary>
        private static string FreePath(string path)
        {
            var free = path;
            for (var n = 2; File.Exists(free) || Directory.Exists(free); n++)
            {
                free = Path.Combine(Path.GetDirectoryName(path), $"{Path.GetFileNameWithoutExtension(path)} ({n}){Path.GetExtension(path)}");
            }

            return free;
        }
    }
}
