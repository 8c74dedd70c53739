/*
 * Backs a file browser view: it lists the current directory, or a search, through an injected file
 * system, loads the list page by page, and builds breadcrumb, toolbar, context-menu, navigation
 * and default-file operation lists from injected operation services. Setting FileSystem calls
 * Refresh. Once CanRefresh is true, Refresh reloads the root, opens the current directory and
 * rebuilds the operation lists, and ChangeDirectory and RefreshFileSystem load the items before
 * the breadcrumb. Setters chain into one another: Items, ItemsCount, Page, HasItems and
 * IsInSearchMode recompute the paging and empty-state flags, and the operation-service setters
 * move their RefreshRequired handlers and re-query. Selection lives either in a shared selection
 * service or in a local list. Copy and cut buffers, matched by Id, are held here for commands that
 * receive this object as their context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Commands;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.FileSystem.Services;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using Braletor.Galrovio.UI.Services;
using Braletor.Galrovio.UI.ViewModels;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
    /// <summary>
    /// Serves as both the writable and the read-only file system context for commands. SetContext
    /// and the command provider point commands at this instance, and the Get methods below expose
    /// its state to them.
    /// </summary>
    public class FileBrowserViewModel : BaseViewModel, IDisposable, IFileSystemContext, IFileSystemReadonlyContext
    {
        /// <summary>
        /// Gate for Refresh, false by default, so setters that call Refresh during setup load
        /// nothing until the host enables it.
        /// </summary>
        private bool _canRefresh;
        private OperationEntity[] _barActiveOperations;
        private IOperationService _barActiveOperationService;
        private OperationEntity[] _barFixedOperations;
        private IOperationService _barFixedOperationService;
        private IOperationService _breadCrumbFixedOperationService;
        private OperationEntity[] _breadCrumbOperations;
        private ICommandProvider _commandProvider;
        private OperationEntity[] _contextMenuOperations;
        private IOperationService _contextMenuOperationService;
        /// <summary>
        /// Copy buffer returned by GetCopyItems; it is cleared when a cut is set or when any of its
        /// items is removed.
        /// </summary>
        private FileSystemItem[] _copiedItems;
        private DirectoryItem _currentDirectory;
        /// <summary>
        /// Cut buffer, the counterpart of the copy buffer; the two are never both set by
        /// SetCopyItems or SetCutItems.
        /// </summary>
        private FileSystemItem[] _cutItems;
        private ICommand _dropCommand;
        private DropCommandParameter _dropParameter;
        private object _externalCommonData;
        private OperationEntity _fileDefaultOperation;
        private IOperationService _fileDefaultOperationService;
        private IFileSystem _fileSystem;
        private IFileSystemSelectionService _fileSystemSelectionService;
        private bool _hasItems;
        private bool _hasMore;
        private string _inputtingKeyword;
        private bool _isInSearchMode;
        private bool _isRefreshingItems;
        private OperationItemViewModel[] _itemListOperations;
        private IOperationService _itemListOperationService;
        /// <summary>
        /// The Items setter replaces this reference as a whole, so any in-place edit must be
        /// followed by a reassignment to publish it.
        /// </summary>
        private List<FileSystemItemViewModel> _items;
        /// <summary>
        /// Guards only reading and swapping the _items reference, not the list's contents.
        /// </summary>
        private readonly object _itemsLocker = new object();
        private int _itemsCount;
        private string _keyword;
        private OperationEntity[] _navigationOperations;
        private IOperationService _navigationOperationService;
        private OperationEntity _refreshOperation;
        private RefreshOptions _refreshOptions;
        private DirectoryItem _rootDirectory;
        private SearchLocation _searchLocation;
        private OperationEntity _searchOperation;
        /// <summary>
        /// Local selection, used as is only when no selection service is set; otherwise the
        /// SelectedItems getter rebuilds it from the service.
        /// </summary>
        private List<object> _selectedItems;
        private readonly object _selectedItemsLocker = new object();
        private bool _showBottomLine;
        private bool _showEmptyResult;
        private bool _showEmptyRoot;
        private bool _showEmptySearchResult;
        private bool _showSelectAllCheckBox;
        private IOperationService _tagOperationService;
        private DirectoryItem _uploadingDirectory;
        /// <summary>
        /// One-based page number; a load that is not an append resets it to 1 before requesting.
        /// </summary>
        private int _page = 1;
        /// <summary>
        /// Sent to the file system as the page capacity of each request.
        /// </summary>
        private int _pageSize = 50;

        public override string Name { get; } = "FileBrowserViewModel";

        /// <summary>
        /// Only creates the commands; nothing loads until the file system and CanRefresh are set
        /// and Refresh runs.
        /// </summary>
        public FileBrowserViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Setting this to true does not start a load by itself; Refresh must be called afterwards.
        /// </summary>
        public bool CanRefresh
        {
            get { return _canRefresh; }
            set
            {
                _canRefresh = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Empties the loaded list in place without reassigning Items, so no change notification is
        /// raised.
        /// </summary>
        public void Dispose()
        {
            Items.Clear();
        }

        /// <summary>
        /// Builds a new operation around the provider's predefined OpenDirectory command.
        /// GetCommandProvider is dereferenced without a check, so SetCommandProvider must have run
        /// first.
        /// </summary>
        public OperationEntity GetOpenDirectoryOperation(DirectoryItem directory)
        {
            return new OperationEntity
            {
                Command = GetCommandProvider().GetCommandByKey(PredefinedCommands.OpenDirectory)
            };
        }

        /// <summary>
        /// Creates the two commands that are built in code. The constructor runs it once, and a
        /// second call replaces both instances.
        /// </summary>
        public void Initialize()
        {
            // Reacts only to directory rows, and only while a FileDefaultOperationService is set.
            // The view model itself is passed to CanExecute and Execute as the parameter.
            MouseDoubleClickCommand = new DelegateCommand(parameter =>
            {
                if (parameter is DirectoryItemViewModel directory
                    && FileDefaultOperationService != null)
                {
                    var openDirectoryOperation = GetOpenDirectoryOperation(directory.Directory);
                    // A missing operation, command entity or command at any level yields false, so
                    // nothing runs.
                    var enabled = openDirectoryOperation?.Command?.Command?.CanExecute(this) ?? false;

                    if (enabled)
                    {
                        openDirectoryOperation.Command.Command.Execute(this);
                    }
                }
            });

            // Appends the next page. It can execute while Items is null or shorter than
            // ItemsCount: 100 loaded of 120 keeps it enabled, and 120 of 120 disables it.
            NextPageCommand = new DelegateCommand(async parameter =>
            {
                try
                {
                    // Advanced before the load because RefreshItemsList reads Page to build the
                    // request.
                    Page++;
                    await RefreshItemsList(true);
                }
                catch (Exception ex)
                {
                    // RefreshItemsList rethrows for appends, so a failed page ends here. A failed
                    // request for page 3 leaves Page at 2, and the next attempt asks for page 3
                    // again.
                    Page--;
                    Error(ex);
                    // Besides logging, the user gets an error notice through the view service.
                    ViewService.NotifyError("加载更多数据失败");
                }
            }, parameter => Items == null || Items.Count < ItemsCount);
        }

        /// <summary>
        /// async void, so setters and the Reset handler cannot await it; every exception is caught
        /// and logged here.
        /// </summary>
        public override async void Refresh()
        {
            // Lets setters such as FileSystem call Refresh freely before the host is ready.
            if (!CanRefresh) return;

            try
            {
                if (FileSystem != null)
                {
                    // A refresh aimed at the uploading directory is dropped entirely while another
                    // directory is shown.
                    if (RefreshOptions != null && RefreshOptions.IsRefreshingUploadingDir && CurrentDirectory.Id != UploadingDirectory.Id)
                        return;

                    // Moves to the uploading directory only if it still exists and an item with
                    // its Id is among the loaded items.
                    if (RefreshOptions != null && RefreshOptions.IsRefreshingToUploadingDir)
                    {
                        if ((await FileSystem.Exists(UploadingDirectory)).Result == Result.SUCCESS && Items != null && Items.Any(item => item.Model.Id == UploadingDirectory.Id))
                        {
                            CurrentDirectory = UploadingDirectory;
                        }
                    }

                    // The root is loaded first so that a null CurrentDirectory can fall back to it
                    // on the next line.
                    await RefreshRootDirectory();

                    // ChangeDirectory calls RefreshFileSystem(false), so this reloads page one and
                    // the breadcrumb and leaves search mode.
                    await ChangeDirectory(CurrentDirectory ?? RootDirectory);

                    // The operation lists are rebuilt after the directory change because each
                    // service receives this context. Navigation operations are not among them;
                    // they load through their own setter or RefreshRequired.
                    RefreshBarFixedOperations();
                    RefreshBarActiveOperations();
                    RefreshContextMenuOperations();
                    RefreshFileDefaultOperations();
                    RefreshRefreshOperation();
                    RefreshShowEmptyResult();
                    RefreshShowEmptySearchResult();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // IsLoading is raised by the base class, so its change is caught here to recompute the
            // two empty-state flags that depend on it.
            if (propertyName == nameof(IsLoading))
            {
                RefreshShowEmptyResult();
                RefreshShowEmptySearchResult();
            }
        }

        /// <summary>
        /// Each RefreshRequired handler below re-queries the operation list of the service that
        /// raised it.
        /// </summary>
        private void BarActiveOperationService_RefreshRequired(object sender, EventArgs e)
        {
            RefreshBarActiveOperations();
        }

        private void BarFixedOperationService_RefreshRequired(object sender, EventArgs e)
        {
            RefreshBarFixedOperations();
        }

        private void ContextMenuOperationService_RefreshRequired(object sender, EventArgs e)
        {
            RefreshContextMenuOperations();
        }

        /// <summary>
        /// Items are selectable by default when no selection service is set. With one, its
        /// CanSelect task is waited on synchronously through Result.
        /// </summary>
        private FileSystemItemViewModel CreateViewModel(FileSystemItem item)
        {
            var vm = FileSystemItemViewModel.Create(item, this, TagOperationService);
            vm.CanSelect = FileSystemSelectionService?.CanSelect(item).Result ?? true;
            return vm;
        }

        private void FileDefaultOperationService_RefreshRequired(object sender, EventArgs e)
        {
            RefreshFileDefaultOperations();
        }

        /// <summary>
        /// Clearing both directories makes Refresh start again from the file system's root, because
        /// RefreshRootDirectory replaces a null CurrentDirectory with the root.
        /// </summary>
        private void FileSystem_Reset(object sender, EventArgs e)
        {
            RootDirectory = null;
            CurrentDirectory = null;
            Refresh();
        }

        private void NavigationOperationService_RefreshRequired(object sender, EventArgs e)
        {
            RefreshNavigationOperations();
        }

        /// <summary>
        /// Without a service the list becomes null, and a null result from the service also leaves
        /// it null. Every returned operation's command gets this instance as its context.
        /// </summary>
        private async void RefreshBarActiveOperations()
        {
            try
            {
                if (FileSystem != null)
                {
                    BarActiveOperations = BarActiveOperationService == null
                        ? null
                        : (await BarActiveOperationService.GetOperations(this))?.Select(SetContext)
                            .ToArray();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Fetched only while BarFixedOperations is null. After the first non-null result, later
        /// calls keep the cached list, including those from selection changes and RefreshRequired.
        /// </summary>
        private async void RefreshBarFixedOperations()
        {
            try
            {
                if (FileSystem != null && BarFixedOperations == null)
                {
                    BarFixedOperations = BarFixedOperationService == null
                        ? null
                        : (await BarFixedOperationService.GetOperations(this))?.Select(SetContext)
                            .ToArray();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Builds the path bar in this order: the breadcrumb service's fixed operations, one
        /// clickable entry per parent directory, the shown directory, and in search mode a trailing
        /// entry carrying the keyword.
        /// </summary>
        private async Task RefreshBreadCrumb()
        {
            try
            {
                await RunWithLoading(async () =>
                {
                    // In search mode the path follows SearchDirectory, which is the root for a
                    // top-directory search.
                    var directory = IsInSearchMode ? SearchDirectory : CurrentDirectory ?? RootDirectory;
                    // With neither a current nor a root directory, the previous breadcrumb is left
                    // as it was.
                    if (directory == null) return;

                    // Empty by default, so for the root or a failed parent lookup the breadcrumb
                    // still holds the fixed entries and the directory itself.
                    var parents = new DirectoryItem[0];

                    // Reloads the root so that the comparison below is made against the current
                    // root object.
                    await RefreshRootDirectory();

                    var operations =
                        (BreadCrumbFixedOperationService != null
                            ? (await BreadCrumbFixedOperationService.GetOperations(this))?.ToList()
                            : null) ?? new List<OperationEntity>();

                    // Uses the != operator against the root object, so the parent lookup is
                    // skipped only when directory is that object.
                    if (directory != RootDirectory)
                    {
                        // Parents are added in the order GetParent returns them; a result other
                        // than SUCCESS leaves the list empty.
                        var dir = await FileSystem.GetParent(directory, true);
                        if (dir.Result == Result.SUCCESS)
                        {
                            parents = dir.Data;
                        }
                    }

                    operations.AddRange(parents.Select(d => new OperationEntity
                    {
                        Name = d.Name,
                        Header = d.Name,
                        Command = new CommandEntity(new OpenDirectoryFileSystemCommand(d)) { Context = this }
                    }));

                    // The directory entry gets a command only in search mode, where clicking it
                    // opens that directory again for browsing; while browsing it is plain text.
                    operations.Add(new OperationEntity
                    {
                        Name = directory.Name,
                        Header = directory.Name,
                    }
                    .Set(a => a.Command = IsInSearchMode ? new CommandEntity(new OpenDirectoryFileSystemCommand(directory)) { Context = this } : null));

                    // The search entry has no command, so it only labels the results.
                    if (IsInSearchMode)
                    {
                        operations.Add(new OperationEntity
                        {
                            Name = "搜索结果",
                            Header = $"搜索结果 \"{Keyword}\"",
                        });
                    }

                    // Published once as a new array so the view sees a single change.
                    BreadCrumbOperations = operations.ToArray();
                });
            }
            catch (Exception)
            {
                // A failure clears the breadcrumb rather than leaving the previous path on screen.
                BreadCrumbOperations = null;
            }
        }

        private async void RefreshContextMenuOperations()
        {
            try
            {
                if (FileSystem != null)
                {
                    ContextMenuOperations = ContextMenuOperationService == null
                        ? null
                        : (await ContextMenuOperationService.GetOperations(this))?.Select(SetContext)
                            .ToArray();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Only the first returned operation becomes the default: from a list of three, only the
        /// first is kept, and an empty list gives null.
        /// </summary>
        private async void RefreshFileDefaultOperations()
        {
            try
            {
                if (FileSystem != null)
                {
                    FileDefaultOperation = FileDefaultOperationService == null
                        ? null
                        : (await FileDefaultOperationService.GetOperations(this))?.Select(SetContext)
                            .FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Items?.Count is null when Items is null, and the lifted comparison is then false, so
        /// HasMore stays false before any load. 50 loaded of 120 gives true; 120 of 120 gives
        /// false.
        /// </summary>
        private void RefreshHasMore()
        {
            HasMore = Items?.Count < ItemsCount ? true : false;
        }

        /// <summary>
        /// Wraps each operation, with its context set, in an item view model. It runs whenever
        /// CurrentDirectory changes, as well as when the service is set.
        /// </summary>
        private async void RefreshItemListOperations()
        {
            try
            {
                if (FileSystem != null)
                {
                    ItemListOperations = ItemListOperationService == null
                        ? null
                        : (await ItemListOperationService.GetOperations(this))
                            ?.Select(SetContext).Select(op => new OperationItemViewModel(new OperationItem(op), this))
                            .ToArray();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Reassigns a copy of the list so that the Items setter runs its notifications and its
        /// HasMore and selection updates after an in-place edit. HasItems is then recomputed from
        /// the new list.
        /// </summary>
        private void RefreshItems()
        {
            try
            {
                Debug("Refreshing Manually");
                Items = Items.ToList();
                HasItems = Items.Any();
                Debug("Refreshed");
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// Re-evaluates every loaded item against the current selection service, falling back to
        /// selectable when none is set.
        /// </summary>
        private void RefreshItemsCanSelect()
        {
            Items?.ForEach(item => item.CanSelect = FileSystemSelectionService?.CanSelect(item.Model).Result ?? true);
        }

        /// <summary>
        /// With addition false it resets to page one and replaces Items; with true it requests the
        /// current Page and appends the result. Failures are logged for replacing loads and
        /// rethrown for appends so that NextPageCommand can roll back.
        /// </summary>
        private async Task RefreshItemsList(bool addition = false)
        {
            try
            {
                // RunWithLoading only logs a failure, so a page that was not appended is told to
                // the caller after it.
                var loaded = false;
                await RunWithLoading(async () =>
                {
                    if (!addition)
                    {
                        Page = 1;
                    }

                    await RefreshRootDirectory();

                    // The pattern carries the keyword only in search mode; plain browsing sends an
                    // empty pattern.
                    var options = new ListItemOptions
                    {
                        Pattern = IsInSearchMode ? Keyword : string.Empty,
                        Page = new PageItem
                        {
                            PageCapacity = PageSize,
                            Page = Page
                        }
                    };

                    // A search lists SearchDirectory; browsing lists the current directory, or the
                    // root when none is set.
                    var data = await FileSystem.ListItems(IsInSearchMode ? SearchDirectory : CurrentDirectory ?? RootDirectory, options);
                    // Any result other than FAILURE counts as loaded, so the data must be present
                    // for such results.
                    if (data.Result != Result.FAILURE)
                    {
                        // TotalCount is the total number of matches, not the page length, and it
                        // drives HasMore and NextPageCommand.
                        ItemsCount = data.Data.TotalCount;
                        var items = data.Data.Select(CreateViewModel).ToList();

                        if (addition)
                        {
                            // The page is appended in place and then the list is reassigned as a
                            // copy, so the setter fires for the grown list.
                            Items.AddRange(items);
                            Items = Items.ToList();
                        }
                        else
                        {
                            Items = items;
                        }

                        HasItems = Items.Any();

                        RaiseCanExecuteChanged(NextPageCommand);
                        loaded = true;
                    }
                });
                if (addition && !loaded)
                {
                    throw new InvalidOperationException("The next page was not loaded.");
                }
            }
            catch (Exception ex)
            {
                if (addition) throw;
                Error(ex);
            }
        }

        private async void RefreshNavigationOperations()
        {
            try
            {
                if (FileSystem != null)
                {
                    NavigationOperations = NavigationOperationService == null
                        ? null
                        : (await NavigationOperationService.GetOperations(this))?.Select(SetContext)
                            .ToArray();
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        private void RefreshRefreshOperation()
        {
            RefreshOperation = SetContext(new OperationEntity
            {
                Command = GetCommandProvider()?.GetCommandByKey(PredefinedCommands.Refresh)
            });
        }

        /// <summary>
        /// On success the new root object also replaces CurrentDirectory when that is null or has
        /// the root's Id, so a stale root instance is not kept. On failure only RootDirectory is
        /// cleared, and CurrentDirectory keeps its value.
        /// </summary>
        private async Task RefreshRootDirectory()
        {
            await RunWithLoading(async () =>
            {
                var dir = await FileSystem.GetRootDirectory();
                if (dir.Result == Result.SUCCESS)
                {
                    RootDirectory = dir.Data;

                    if (CurrentDirectory == null || CurrentDirectory.Id == RootDirectory.Id)
                    {
                        CurrentDirectory = RootDirectory;
                    }
                }
                else
                {
                    RootDirectory = null;
                }
                // Logged after every attempt; the name is empty when the root could not be loaded.
                Info($"root directory was refreshed... current root directory '{RootDirectory?.Name}'");
            });
        }

        /// <summary>
        /// Rebuilt on every Keyword change so that the search command's context is this instance.
        /// </summary>
        private void RefreshSearchOperation()
        {
            SearchOperation = SetContext(new OperationEntity
            {
                Command = GetCommandProvider()?.GetCommandByKey(PredefinedCommands.Search)
            });
        }

        /// <summary>
        /// The end-of-list line appears only after paging past the first page and reaching the end.
        /// Page 3 with nothing more shows it; page 1 never does.
        /// </summary>
        private void RefreshShowBottomLine()
        {
            ShowBottomLine = Page > 1 && !HasMore;
        }

        /// <summary>
        /// Nothing is recomputed until both directories are known. At the root only ShowEmptyRoot
        /// can be true, elsewhere only ShowEmptyResult, and neither while loading or searching.
        /// </summary>
        private void RefreshShowEmptyResult()
        {
            if (CurrentDirectory == null || RootDirectory == null)
            {
                return;
            }

            if (CurrentDirectory.Id == RootDirectory?.Id)
            {
                ShowEmptyRoot = !IsLoading && !IsInSearchMode && !HasItems;
                ShowEmptyResult = false;
            }
            else
            {
                ShowEmptyResult = !IsLoading && !IsInSearchMode && !HasItems;
                ShowEmptyRoot = false;
            }
        }

        private void RefreshShowEmptySearchResult()
        {
            // Search results have their own empty flag, independent of whether the root or a
            // subdirectory is shown.
            ShowEmptySearchResult = !IsLoading && IsInSearchMode && !HasItems;
        }

        /// <summary>
        /// Mutates and returns the same instance so it can sit inside Select. A null operation, or
        /// one without a command, passes through unchanged.
        /// </summary>
        private OperationEntity SetContext(OperationEntity operation)
        {
            if (operation?.Command != null)
            {
                operation.Command.Context = this;
            }

            return operation;
        }

        /// <summary>
        /// Appends in place and publishes the change through RefreshItems. ItemsCount then grows by
        /// the same amount, so HasMore does not turn on: 50 of 50 plus 2 added gives 52 of 52.
        /// </summary>
        public void AddItems(FileSystemItem[] items)
        {
            Items.AddRange(items.Select(i => CreateViewModel(i)));
            RefreshItems();
            ItemsCount += items.Length;
        }

        /// <summary>
        /// Checks existence and then read access, treating any result other than FAILURE as a pass.
        /// If either check fails, a message dialog naming the directory's Id is shown and
        /// CurrentDirectory stays unchanged.
        /// </summary>
        public async Task ChangeDirectory(DirectoryItem directory)
        {
            await RunWithLoading(async () =>
            {
                if ((await FileSystem.Exists(directory)).Result != Result.FAILURE)
                {
                    if ((await FileSystem.CanAccess(directory, FileSystemAccess.Read)).Result != Result.FAILURE)
                    {
                        CurrentDirectory = directory;
                        // Passing false always leaves search mode when a directory is opened.
                        await RefreshFileSystem(false);
                        Info($"directory was changed to target directory '{directory?.Name}'");
                    }
                    else
                    {
                        ViewService?.ShowMessageDialog(new MessageDialogData($"错误", $"没有该文件夹的访问权限\r\n{directory?.Id}"));
                    }
                }
                else
                {
                    ViewService?.ShowMessageDialog(new MessageDialogData($"错误", $"路径不存在\r\n{directory?.Id}"));
                }
            });
        }

        /// <summary>
        /// Inserts at consecutive positions so the new items keep their order: index 2 with three
        /// items fills slots 2, 3 and 4. Index must lie within 0 to Items.Count, or List.Insert
        /// throws.
        /// </summary>
        public void InsertItems(FileSystemItem[] items, int index)
        {
            for (var i = 0; i < items.Length; i++)
            {
                Items.Insert(index + i, CreateViewModel(items[i]));
                ItemsCount++;
            }

            // Published once, after all insertions.
            RefreshItems();
        }

        /// <summary>
        /// Commits the typed keyword and decides the mode: search is used only when requested and
        /// the keyword is not blank, so a whitespace keyword falls back to browsing. The items load
        /// first, then the breadcrumb.
        /// </summary>
        public async Task RefreshFileSystem(bool search = false)
        {
            Keyword = InputtingKeyword;
            IsInSearchMode = search && !string.IsNullOrWhiteSpace(Keyword);
            await RefreshItemsList();
            await RefreshBreadCrumb();
        }

        /// <summary>
        /// Matches items by Id. ItemsCount drops only for items that were found, and a failure on
        /// one item is logged without stopping the rest.
        /// </summary>
        public void RemoveItems(FileSystemItem[] items)
        {
            items.ToList().ForEach(item =>
            {
                try
                {
                    var remove = Items.FirstOrDefault(f => f.Id == item.Id);
                    if (remove != null)
                    {
                        Items.Remove(remove);
                        ItemsCount--;
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            });

            // If any removed Id was copied, the whole copy buffer is dropped; the cut buffer is
            // handled the same way below.
            if (CopiedData != null && CopiedData.Select(x => x.Id).Intersect(items.Select(x => x.Id)).Any())
                CopiedData = null;

            if (CutData != null && CutData.Select(x => x.Id).Intersect(items.Select(x => x.Id)).Any())
                CutData = null;

            RefreshItems();
        }

        /// <summary>
        /// Stores the provider for GetCommandProvider. If it also handles commands, a "SetContext"
        /// handler is registered that points any command it is given at this view model.
        /// </summary>
        public void SetCommandProvider(ICommandProvider provider)
        {
            _commandProvider = provider;
            // The provider hands this context to the execution-data handlers.
            if (provider is CommandProvider commandProvider)
            {
                commandProvider.Context = this;
            }
            (provider as ICommandHandler)?.RegisterCommandHandler("SetContext",
                new Action<CommandEntity>(command => { command.Context = this; }));
        }

        /// <summary>
        /// Copy and cut exclude each other: setting one clears the other.
        /// </summary>
        public void SetCopyItems(FileSystemItem[] items)
        {
            CopiedData = items;
            CutData = null;
        }

        public void SetCutItems(FileSystemItem[] items)
        {
            CutData = items;
            CopiedData = null;
        }

        public void SetDropParameter(DropCommandParameter parameter)
        {
            _dropParameter = parameter;
        }

        /// <summary>
        /// Sets Keyword, which also overwrites InputtingKeyword, but neither enters search mode nor
        /// reloads; RefreshFileSystem(true) does both.
        /// </summary>
        public void SetSearchKeyword(string keyword)
        {
            Keyword = keyword;
        }

        public void SetUploadingDirectory(DirectoryItem directoryItem)
        {
            UploadingDirectory = directoryItem;
        }

        /// <summary>
        /// Sets a property by name, through reflection, on the loaded view model with the same Id;
        /// with no match nothing changes. The value must fit the property's type, or Invoke throws.
        /// </summary>
        public void UpdateItem(FileSystemItem item, string propertyName, object value)
        {
            var vm = Items.FirstOrDefault(f => f.Id == item.Id);
            vm?.GetType()?.GetProperty(propertyName)?.GetSetMethod()
                .Invoke(vm, new[] { value });
        }

        public ICommandProvider GetCommandProvider()
        {
            return _commandProvider;
        }

        public FileSystemItem[] GetCopyItems()
        {
            return CopiedData;
        }

        public DirectoryItem GetCurrentDirectory()
        {
            return CurrentDirectory;
        }

        /// <summary>
        /// Loading takes precedence over search, and search over browsing.
        /// </summary>
        public FileSystemStatus GetCurrentStatus()
        {
            if (IsLoading)
            {
                return FileSystemStatus.Loading;
            }

            if (IsInSearchMode)
            {
                return FileSystemStatus.Search;
            }

            return FileSystemStatus.Browse;
        }

        public FileSystemItem[] GetCutItems()
        {
            return CutData;
        }

        public DropCommandParameter GetDropParameter()
        {
            return _dropParameter;
        }

        public object GetExternalCommonData()
        {
            return ExternalCommonData;
        }

        public IFileSystem GetFileSystem()
        {
            return FileSystem;
        }

        public string GetInputtingKeyWord()
        {
            return InputtingKeyword;
        }

        /// <summary>
        /// Returns only the models of pages loaded so far, not the whole directory; it is null
        /// while Items is null.
        /// </summary>
        public FileSystemItem[] GetItems()
        {
            return Items?.Select(facade => facade.Model)
                .ToArray();
        }

        public string GetSearchKeyword()
        {
            return Keyword;
        }

        /// <summary>
        /// With a selection service, its whole selection is returned, possibly including items not
        /// loaded here. Without one, the local view models are mapped back to their models.
        /// </summary>
        public FileSystemItem[] GetSelectedItems()
        {
            return FileSystemSelectionService != null
                ? FileSystemSelectionService.GetSelection().Result
                : SelectedItems?.Cast<FileSystemItemViewModel>().Select(facade => facade.Model).ToArray();
        }

        public DirectoryItem GetUploadingDirectory()
        {
            return UploadingDirectory;
        }

        public IFileSystemViewService GetViewService()
        {
            return ViewService;
        }

        /// <summary>
        /// Also raises HasOperations, which is derived from this list.
        /// </summary>
        public OperationEntity[] BarActiveOperations
        {
            get { return _barActiveOperations; }
            private set
            {
                _barActiveOperations = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(HasOperations));
            }
        }

        /// <summary>
        /// Moves the RefreshRequired handler from the old service to the new one and reloads at
        /// once; null detaches and clears the list. The bar-fixed, file-default and navigation
        /// setters follow the same pattern.
        /// </summary>
        public IOperationService BarActiveOperationService
        {
            get { return _barActiveOperationService; }
            internal set
            {
                if (_barActiveOperationService != null)
                {
                    _barActiveOperationService.RefreshRequired -= BarActiveOperationService_RefreshRequired;
                }

                _barActiveOperationService = value;
                if (_barActiveOperationService != null)
                {
                    _barActiveOperationService.RefreshRequired += BarActiveOperationService_RefreshRequired;
                }

                RefreshBarActiveOperations();
            }
        }

        public OperationEntity[] BarFixedOperations
        {
            get { return _barFixedOperations; }
            private set
            {
                _barFixedOperations = value;
                OnPropertyChanged();
            }
        }

        public IOperationService BarFixedOperationService
        {
            get { return _barFixedOperationService; }
            internal set
            {
                if (_barFixedOperationService != null)
                {
                    _barFixedOperationService.RefreshRequired -= BarFixedOperationService_RefreshRequired;
                }

                _barFixedOperationService = value;
                if (_barFixedOperationService != null)
                {
                    _barFixedOperationService.RefreshRequired += BarFixedOperationService_RefreshRequired;
                }

                RefreshBarFixedOperations();
            }
        }

        /// <summary>
        /// No event subscription here. RefreshBreadCrumb is started without being awaited and
        /// returns early while no directory is known.
        /// </summary>
        public IOperationService BreadCrumbFixedOperationService
        {
            get { return _breadCrumbFixedOperationService; }
            internal set
            {
                _breadCrumbFixedOperationService = value;
                OnPropertyChanged();
                RefreshBreadCrumb();
            }
        }

        public OperationEntity[] BreadCrumbOperations
        {
            get { return _breadCrumbOperations; }
            private set
            {
                _breadCrumbOperations = value;
                OnPropertyChanged();
            }
        }

        public OperationEntity[] ContextMenuOperations
        {
            get { return _contextMenuOperations; }
            private set
            {
                _contextMenuOperations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Assigning the same service again is ignored, and the list reloads only when an earlier
        /// service is replaced. The first service's list arrives through Refresh or a selection
        /// change.
        /// </summary>
        public IOperationService ContextMenuOperationService
        {
            get { return _contextMenuOperationService; }
            internal set
            {
                if (_contextMenuOperationService == value) return;

                var refresh = _contextMenuOperationService != null;

                if (_contextMenuOperationService != null)
                {
                    _contextMenuOperationService.RefreshRequired -= ContextMenuOperationService_RefreshRequired;
                }

                _contextMenuOperationService = value;
                if (_contextMenuOperationService != null)
                {
                    _contextMenuOperationService.RefreshRequired += ContextMenuOperationService_RefreshRequired;
                }

                if (refresh)
                {
                    RefreshContextMenuOperations();
                }
            }
        }

        /// <summary>
        /// Only a new reference counts as a change. It recomputes the empty-state flags and reloads
        /// the item-list operations, which may depend on the directory.
        /// </summary>
        public DirectoryItem CurrentDirectory
        {
            get { return _currentDirectory; }
            private set
            {
                if (_currentDirectory == value) return;

                _currentDirectory = value;
                RefreshShowEmptyResult();
                RefreshItemListOperations();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand DropCommand => _dropCommand ?? (_dropCommand = new DropFileSystemCommand(this));

        public object ExternalCommonData
        {
            get { return _externalCommonData; }
            internal set
            {
                _externalCommonData = value;
                OnPropertyChanged();
            }
        }

        public OperationEntity FileDefaultOperation
        {
            get { return _fileDefaultOperation; }
            private set
            {
                _fileDefaultOperation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Besides reloading the default operation, this enables the double-click handling in
        /// Initialize, which requires a non-null service.
        /// </summary>
        public IOperationService FileDefaultOperationService
        {
            get { return _fileDefaultOperationService; }
            internal set
            {
                if (_fileDefaultOperationService != null)
                {
                    _fileDefaultOperationService.RefreshRequired -= FileDefaultOperationService_RefreshRequired;
                }

                _fileDefaultOperationService = value;
                if (_fileDefaultOperationService != null)
                {
                    _fileDefaultOperationService.RefreshRequired += FileDefaultOperationService_RefreshRequired;
                }

                RefreshFileDefaultOperations();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Moves the Reset subscription to the new file system and calls Refresh, which does
        /// nothing until CanRefresh is true.
        /// </summary>
        public IFileSystem FileSystem
        {
            get { return _fileSystem; }
            internal set
            {
                if (_fileSystem != null)
                {
                    _fileSystem.Reset -= FileSystem_Reset;
                }

                _fileSystem = value;
                if (_fileSystem != null)
                {
                    _fileSystem.Reset += FileSystem_Reset;
                }

                Refresh();
            }
        }

        /// <summary>
        /// Moves the SelectionChanged subscription and re-evaluates CanSelect for every loaded
        /// item.
        /// </summary>
        public IFileSystemSelectionService FileSystemSelectionService
        {
            get { return _fileSystemSelectionService; }
            internal set
            {
                if (_fileSystemSelectionService != null)
                {
                    _fileSystemSelectionService.SelectionChanged -= _fileSystemSelectionService_SelectionChanged;
                }

                _fileSystemSelectionService = value;
                if (_fileSystemSelectionService != null)
                {
                    _fileSystemSelectionService.SelectionChanged += _fileSystemSelectionService_SelectionChanged;
                }

                RefreshItemsCanSelect();
            }
        }

        /// <summary>
        /// On a real change it recomputes the bottom-line and empty-state flags before notifying.
        /// </summary>
        public bool HasItems
        {
            get { return _hasItems; }
            private set
            {
                if (_hasItems == value) return;

                _hasItems = value;
                RefreshShowBottomLine();
                RefreshShowEmptyResult();
                RefreshShowEmptySearchResult();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 加载更多
        /// </summary>        
        public bool HasMore
        {
            get { return _hasMore; }
            private set
            {
                if (_hasMore == value) return;

                _hasMore = value;
                RefreshShowBottomLine();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True only for a non-empty active list; a null list counts as empty.
        /// </summary>
        public bool HasOperations => BarActiveOperations != null && BarActiveOperations.Length > 0;

        /// <summary>
        /// Raw text from the search box. It becomes Keyword only when RefreshFileSystem runs.
        /// </summary>
        public string InputtingKeyword
        {
            get { return _inputtingKeyword; }
            set
            {
                if (_inputtingKeyword == value) return;

                _inputtingKeyword = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// On a real change it switches which empty-state flag can show before notifying.
        /// </summary>
        public bool IsInSearchMode
        {
            get { return _isInSearchMode; }
            private set
            {
                if (_isInSearchMode == value) return;

                _isInSearchMode = value;
                RefreshShowEmptyResult();
                RefreshShowEmptySearchResult();
                OnPropertyChanged();
            }
        }

        public bool IsRefreshingItems
        {
            get { return _isRefreshingItems; }
            private set
            {
                _isRefreshingItems = value;
                OnPropertyChanged();
            }
        }

        public OperationItemViewModel[] ItemListOperations
        {
            get { return _itemListOperations; }
            private set
            {
                _itemListOperations = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// No event subscription; the list is reloaded immediately on every assignment.
        /// </summary>
        public IOperationService ItemListOperationService
        {
            get { return _itemListOperationService; }
            internal set
            {
                _itemListOperationService = value;
                RefreshItemListOperations();
            }
        }

        /// <summary>
        /// NOTICE:
        /// To set 'Items' property, make alternative copies, instead of changing value properties
        /// </summary>
        public List<FileSystemItemViewModel> Items
        {
            get
            {
                lock (_itemsLocker)
                {
                    return _items;
                }
            }
            private set
            {
                lock (_itemsLocker)
                {
                    _items = value;
                }
                // Notifications run outside the lock, so handlers that read Items cannot deadlock
                // on it.
                OnPropertyChanged();
                RefreshHasMore();
                RaiseCanExecuteChanged(NextPageCommand);

                // With a selection service, the view re-reads SelectedItems, which the getter
                // filters from the shared selection. The select-all box shows only if at least one
                // loaded item can be selected.
                if (FileSystemSelectionService != null)
                {
                    OnPropertyChanged(nameof(SelectedItems));
                    ShowSelectAllCheckBox =
                        Items?.Any(item => FileSystemSelectionService.CanSelect(item.Model).Result) ?? false;
                }
                else
                {
                    // Without a service, every new list starts with an empty selection, and the
                    // SelectedItems setter also re-queries the operation lists.
                    SelectedItems = new List<object>();
                    ShowSelectAllCheckBox = true;
                }
            }
        }

        /// <summary>
        /// ItemsCount holds the total reported by the file system, adjusted by AddItems,
        /// InsertItems and RemoveItems. HasMore is recomputed and raised even when its value stays
        /// the same.
        /// </summary>
        public int ItemsCount
        {
            get { return _itemsCount; }
            private set
            {
                if (_itemsCount == value) return;

                _itemsCount = value;
                OnPropertyChanged();
                RefreshHasMore();
                OnPropertyChanged(nameof(HasMore));
            }
        }

        /// <summary>
        /// Mirrors the value into InputtingKeyword and rebuilds SearchOperation. It does not change
        /// the mode or reload.
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set
            {
                _keyword = value;
                InputtingKeyword = value;
                RefreshSearchOperation();
                OnPropertyChanged();
            }
        }

        public ICommand MouseDoubleClickCommand { get; private set; }

        public OperationEntity[] NavigationOperations
        {
            get { return _navigationOperations; }
            set
            {
                _navigationOperations = value;
                OnPropertyChanged();
            }
        }

        public IOperationService NavigationOperationService
        {
            get { return _navigationOperationService; }
            internal set
            {
                if (_navigationOperationService != null)
                {
                    _navigationOperationService.RefreshRequired -= NavigationOperationService_RefreshRequired;
                }

                _navigationOperationService = value;
                if (_navigationOperationService != null)
                {
                    _navigationOperationService.RefreshRequired += NavigationOperationService_RefreshRequired;
                }

                // Loaded only when CanRefresh is true, because Refresh itself does not request
                // navigation operations.
                if (CanRefresh)
                {
                    RefreshNavigationOperations();
                }
            }
        }

        public ICommand NextPageCommand { get; private set; }

        /// <summary>
        /// On a real change it recomputes the bottom line, which depends on the page number.
        /// </summary>
        public int Page
        {
            get { return _page; }
            private set
            {
                if (_page == value) return;

                _page = value;
                RefreshShowBottomLine();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Takes effect on the next request; already loaded pages are not reloaded.
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            internal set
            {
                if (_pageSize == value) return;

                _pageSize = value;
                OnPropertyChanged();
            }
        }

        public OperationEntity RefreshOperation
        {
            get { return _refreshOperation; }
            set
            {
                _refreshOperation = value;
                OnPropertyChanged();
            }
        }

        public RefreshOptions RefreshOptions
        {
            get { return _refreshOptions; }
            set
            {
                _refreshOptions = value;
                OnPropertyChanged();
            }
        }

        private FileSystemItem[] CopiedData
        {
            get { return _copiedItems; }
            set
            {
                _copiedItems = value;
                OnPropertyChanged();
            }
        }

        private FileSystemItem[] CutData
        {
            get { return _cutItems; }
            set
            {
                _cutItems = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Private; set only by RefreshRootDirectory and the Reset handler, and a change recomputes
        /// the empty-state flags.
        /// </summary>
        private DirectoryItem RootDirectory
        {
            get { return _rootDirectory; }
            set
            {
                if (_rootDirectory == value) return;

                _rootDirectory = value;
                RefreshShowEmptyResult();
                OnPropertyChanged();
            }
        }

        public SearchLocation SearchLocation
        {
            get { return _searchLocation; }
            set
            {
                _searchLocation = value;
                OnPropertyChanged();
            }
        }

        public OperationEntity SearchOperation
        {
            get { return _searchOperation; }
            set
            {
                _searchOperation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Chooses where a search runs: the current directory, or the root when none is set, or
        /// always the root.
        /// </summary>
        private DirectoryItem SearchDirectory
        {
            get
            {
                switch (SearchLocation)
                {
                    case SearchLocation.CurrentDirectory: return CurrentDirectory ?? RootDirectory;
                    case SearchLocation.TopDirectory: return RootDirectory;
                    // Any other SearchLocation value throws, and the exception reaches the error
                    // handling of RefreshItemsList or RefreshBreadCrumb.
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public List<object> SelectedItems
        {
            get
            {
                lock (_selectedItemsLocker)
                {
                    if (FileSystemSelectionService != null)
                    {
                        var globalSelectedItems = FileSystemSelectionService.GetSelection().Result;
                        // Keeps only loaded items whose Id is in the shared selection, so items
                        // selected in other directories or on unloaded pages stay in the service
                        // but are absent from this list.
                        _selectedItems = Items.Where(item => globalSelectedItems.Any(i => item.Id == i.Id)).OfType<object>().ToList();
                    }

                    return _selectedItems;
                }
            }
            set
            {
                lock (_selectedItemsLocker)
                {
                    _selectedItems = value;
                    if (FileSystemSelectionService != null)
                    {
                        // Adds every item in the new list to the shared selection, then removes
                        // every loaded item outside it. Selected items that are not loaded are
                        // left untouched.
                        _selectedItems.ForEach(item => FileSystemSelectionService.AddToSelection((item as FileSystemItemViewModel)?.Model));
                        Items.Except(_selectedItems.OfType<FileSystemItemViewModel>()).ToList().ForEach(item => FileSystemSelectionService.RemoveFromSelection(item.Model));
                    }
                }

                // Operation availability depends on the selection, so the lists are re-queried;
                // bar-fixed operations stay cached once loaded.
                RefreshBarFixedOperations();
                RefreshBarActiveOperations();
                RefreshContextMenuOperations();
                RefreshFileDefaultOperations();
                OnPropertyChanged();
            }
        }

        public bool ShowBottomLine
        {
            get { return _showBottomLine; }
            private set
            {
                _showBottomLine = value;
                OnPropertyChanged();
            }
        }

        public bool ShowEmptyResult
        {
            get { return _showEmptyResult; }
            private set
            {
                _showEmptyResult = value;
                OnPropertyChanged();
            }
        }

        public bool ShowEmptyRoot
        {
            get { return _showEmptyRoot; }
            set
            {
                _showEmptyRoot = value;
                OnPropertyChanged(nameof(ShowEmptyRoot));
            }
        }

        public bool ShowEmptySearchResult
        {
            get { return _showEmptySearchResult; }
            private set
            {
                _showEmptySearchResult = value;
                OnPropertyChanged();
            }
        }

        public bool ShowSelectAllCheckBox
        {
            get { return _showSelectAllCheckBox; }
            set
            {
                _showSelectAllCheckBox = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Pushes the new service to the loaded items. Items created later receive it through
        /// CreateViewModel.
        /// </summary>
        public IOperationService TagOperationService
        {
            get { return _tagOperationService; }
            internal set
            {
                _tagOperationService = value;

                Items?.ForEach(item => item.TagOperationService = value);
            }
        }

        /// <summary>
        /// Used for dialogs and notices, and handed to commands through GetViewService; calls to it
        /// from ChangeDirectory are skipped while it is null.
        /// </summary>
        public IFileSystemViewService ViewService { get; internal set; }

        private DirectoryItem UploadingDirectory
        {
            get { return _uploadingDirectory; }
            set
            {
                _uploadingDirectory = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Refreshes the selection display only for the loaded item with the changed Id; Ids that
        /// are not loaded are ignored.
        /// </summary>
        private void _fileSystemSelectionService_SelectionChanged(object sender, EntityId e)
        {
            Items.FirstOrDefault(item => item.Id == e)?.RefreshSelection();
        }

        /// <summary>
        /// Explicit interface member that hands the base loading wrapper to commands working
        /// through IFileSystemContext.
        /// </summary>
        Task IFileSystemContext.RunWithLoading(Func<Task> action)
        {
            return base.RunWithLoading(action);
        }
    }
}
