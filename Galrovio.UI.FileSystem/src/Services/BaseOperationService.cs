/*
 * Abstract base for services that supply the operation entries (header, size, command) shown for a
 * file-system context. Derived classes implement GetOperations and build their entries through
 * GetOperation. GetOperation caches one OperationEntity per key and fills its Command from the
 * injected ICommandProvider when the entry is first created. The PredefinedCommands overload also
 * stamps a header from GetOperationHeader on every call, and derived classes raise RefreshRequired
 * through OnRefreshRequired.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    public abstract class BaseOperationService : LogObject, IOperationService
    {
        /// <summary>
        /// Backing store for Operations, created on first access and never replaced, so a key maps
        /// to the same entity for the life of the service.
        /// </summary>
        private ConcurrentDictionary<string, OperationEntity> _operations;

        protected BaseOperationService(ICommandProvider provider)
        {
            Provider = provider;
        }

        /// <summary>
        /// Created with one slot, so at most one holder at a time; each service instance gets its
        /// own.
        /// </summary>
        protected SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        protected ConcurrentDictionary<string, OperationEntity> Operations => _operations ?? (_operations = new ConcurrentDictionary<string, OperationEntity>());
        protected ICommandProvider Provider { get; }
        public event EventHandler RefreshRequired;

        public abstract Task<OperationEntity[]> GetOperations(IFileSystemContext context);

        protected OperationEntity GetOperation(string key, Action<OperationEntity> handler = null)
        {
            // The command is looked up only when the key is first added, and a key the provider
            // does not know gives an entity whose Command is null. Later calls return the cached
            // entity, so changes made by handlers build up on that one object.
            var op = Operations.GetOrAdd(key, k => new OperationEntity {Command = Provider.GetCommandByKey(k)});

            // Runs on every call, not only on creation, so sizes or headers are reapplied each
            // time operations are requested.
            handler?.Invoke(op);

            return op;
        }

        protected OperationEntity GetOperation(PredefinedCommands key, Action<OperationEntity> handler = null)
        {
            return GetOperation(key.Name(), op =>
            {
                // The header is rewritten on each request, so an override of GetOperationHeader
                // also applies to an entity that is already cached.
                op.Header = GetOperationHeader(key);
                handler?.Invoke(op);
            });
        }

        protected virtual string GetOperationHeader(PredefinedCommands operation)
        {
            // Maps each predefined command to a fixed display header; a value with no case throws
            // ArgumentOutOfRangeException, so a new PredefinedCommands member needs a case here or
            // an override.
            switch (operation)
            {
                    case PredefinedCommands.Copy:
                        return "复制";
                    case PredefinedCommands.CopyTo:
                        return "复制到";
                    case PredefinedCommands.Cut:
                        return "剪切";
                    case PredefinedCommands.Delete:
                        return "删除";
                    case PredefinedCommands.MakeDirectory:
                        return "新建文件夹";
                    case PredefinedCommands.MoveTo:
                        return "移动到";
                    case PredefinedCommands.OpenDirectory:
                        return "打开文件夹";
                    case PredefinedCommands.OpenFile:
                        return "布置";
                    case PredefinedCommands.Paste:
                        return "粘贴";
                    case PredefinedCommands.Refresh:
                        return "刷新";
                    case PredefinedCommands.Rename:
                        return "重命名";
                    case PredefinedCommands.Search:
                        return "搜索";
                    case PredefinedCommands.ViewDetail:
                        return "查看详情";
                    case PredefinedCommands.UploadDirectory:
                        return "上传文件夹";
                    case PredefinedCommands.UploadFile:
                        return "上传文件";
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }

        protected void OnRefreshRequired()
        {
            // Subscriber exceptions are logged instead of reaching the caller, but a throwing
            // subscriber still stops the ones after it in the invocation list.
            try
            {
                RefreshRequired?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
