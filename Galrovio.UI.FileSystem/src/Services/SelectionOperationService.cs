using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.Threading;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Commands;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    /// <summary>
    /// Service for operations based on selected file system items.
    /// </summary>
    /// <seealso cref="Braletor.Galrovio.UI.FileSystem.Services.BaseOperationService" />
    public abstract class SelectionOperationService
        : BaseOperationService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionOperationService"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        protected SelectionOperationService(
            ICommandProvider provider)
            : base(provider)
        {
        }

        /// <inheritdoc />
        public override Task<OperationEntity[]> GetOperations(
            IFileSystemContext context)
        {
            // The selection is read once here and then handed to the dispatch, so the branch that
            // is chosen depends on this snapshot.
            return GetOperations(context.GetSelectedItems(), context);
        }

        /// <summary>
        /// Creates the operation.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="subKeys">The sub keys.</param>
        /// <returns></returns>
        protected OperationEntity CreateOperation(string header, params string[] subKeys)
        {
            return new OperationEntity
            {
                Header = header,
                SubItems = CreateOperations(subKeys).ToArray()
            };
        }

        /// <summary>
        /// creates the operation.
        /// </summary>
        /// <param name="header">The header.</param>
        /// <param name="subKeys">The sub keys.</param>
        /// <returns></returns>
        protected OperationEntity CreateOperation(string header, params PredefinedCommands[] subKeys)
        {
            return new OperationEntity
            {
                Header = header,
                SubItems = CreateOperations(subKeys).ToArray()
            };
        }

        /// <summary>
        /// Creates the operations.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        protected List<OperationEntity> CreateOperations(params string[] keys)
        {
            // Keys for which GetOperation yields null are dropped, so the resulting list may be
            // shorter than the keys passed in, or even empty.
            return keys.Select(key => GetOperation(key)).Where(op => op != null).ToList();
        }

        /// <summary>
        /// creates the operations.
        /// </summary>
        /// <param name="keys">The keys.</param>
        /// <returns></returns>
        protected List<OperationEntity> CreateOperations(params PredefinedCommands[] keys)
        {
            return keys.Select(key => GetOperation(key)).Where(op => op != null).ToList();
        }

        /// <summary>
        /// gets the multidirectories operations asynchronously.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetMultiDirectoriesOperations(IFileSystemContext context)
        {
            // Every hook defaults to a null result, so callers must treat null as meaning no
            // operations. Subclasses override only the cases they support.
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// gets the multifiles operations asynchronously.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetMultiFilesOperations(IFileSystemContext context)
        {
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// gets the multiitems operations asynchronously.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetMultiItemsOperations(IFileSystemContext context)
        {
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// gets the none operations asynchronously.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetNoneOperations(IFileSystemContext context)
        {
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// gets the single directory operations asynchronously.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetSingleDirectoryOperations(DirectoryItem directory, IFileSystemContext context)
        {
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// gets the single file operations asynchronously.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        protected virtual Task<OperationEntity[]> GetSingleFileOperations(FileItem file, IFileSystemContext context)
        {
            return Task.FromResult<OperationEntity[]>(null);
        }

        /// <summary>
        /// Gets the operations.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        private async Task<OperationEntity[]> GetOperations(
            FileSystemItem[] items,
            IFileSystemContext context)
        {
            // The lock serialises these calls, so only one selection dispatch runs at a time,
            // including the awaited hook it calls.
            using (await Semaphore.LockAsync())
            {
                if (items == null || items.Length == 0)
                {
                    return await GetNoneOperations(context);
                }
                // Files are checked before directories. An item that is neither kind sets neither
                // flag and falls through to the null result at the end.
                var hasItem = items.Any(item => item is FileItem);
                var hasDirectory = items.Any(item => item is DirectoryItem);

                if (items.Length == 1)
                {
                    if (hasItem)
                    {
                        // Cast is safe here only because hasItem is true and the array holds
                        // exactly one element.
                        return await GetSingleFileOperations(items.Cast<FileItem>().First(), context);
                    }

                    if (hasDirectory)
                    {
                        return await GetSingleDirectoryOperations(items.Cast<DirectoryItem>().First(), context);
                    }
                }
                else
                {
                    // Mixed selections go to their own hook before the files-only and
                    // directories-only cases are tried.
                    if (hasItem && hasDirectory)
                    {
                        return await GetMultiItemsOperations(context);
                    }

                    if (hasItem)
                    {
                        return await GetMultiFilesOperations(context);
                    }

                    if (hasDirectory)
                    {
                        return await GetMultiDirectoriesOperations(context);
                    }
                }

                return null;
            }
        }
    }
}
