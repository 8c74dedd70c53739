/*
 * Pastes the copied or cut items into a target directory. The target is the current directory, or
 * the selected directory when exactly one directory is selected, and CanExecute and Execute
 * resolve it the same way. A successful copy adds the returned items to the listing when pasting
 * into the current directory and then clears the copy list. A cut is first filtered to items not
 * already in the target, then moved, after which the listing and the cut list are updated. Each
 * success stores a PasteExecutionData.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    public class PasteFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Paste.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            //如果没有选中项，选择当前目录，如果单选选中项是文件夹选择该文件夹
            var directory = context.GetCurrentDirectory();
            var selectedItems = context.GetSelectedItems();
            if (selectedItems is {Length: 1} && selectedItems.FirstOrDefault() is DirectoryItem selectedDirectory)
            {
                directory = selectedDirectory;
            }

            var copiedItems = context.GetCopyItems();
            var cutItems = context.GetCutItems();
            // Returns true when either list is non-empty and none of its items is the target
            // itself, so pasting a directory into itself is disabled. For example, a cut list
            // holding only the selected directory gives false unless the copy list qualifies.
            return copiedItems != null && copiedItems.Any() && copiedItems.All(item => item.Id != directory.Id)
                   ||
                   cutItems != null && cutItems.Any() && cutItems.All(item => item.Id != directory.Id);
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            await context.RunWithLoading(async () =>
            {
                try
                {
                    var directory = context.GetCurrentDirectory();
                    var selectedItems = context.GetSelectedItems();
                    // As in CanExecute, only a single selected directory is the target.
                    if (selectedItems is {Length: 1} && selectedItems.FirstOrDefault() is DirectoryItem selectedDirectory)
                    {
                        directory = selectedDirectory;
                    }

                    var copiedItems = context.GetCopyItems();
                    var cutItems = context.GetCutItems();
                    //优先复制
                    if (copiedItems != null && copiedItems.Any())
                    {
                        //粘贴
                        var result = await context.GetFileSystem().Copy(copiedItems, directory, true);
                        // A failed copy leaves the copy list set and shows no notice.
                        if (result.Result == Braletor.Galrovio.Tools.Basic.Result.succeed)
                        {
                            //如果是粘贴到当前目录，添加到目录列表
                            if (directory == context.GetCurrentDirectory())
                            {
                                // The copy produces new items, so result.Data is added to the
                                // listing rather than the source items.
                                context.AddItems(result.Data);
                            }
                            // Once the copy list is cleared, a second paste falls through to the
                            // cut list or to the no-items notice.
                            context.SetCopyItems(null);
                            SetExecutionData(executionId,
                                new PasteExecutionData
                                {
                                    SourceItems = copiedItems,
                                    ResultItems = result.Data,
                                    TargetDirectory = directory
                                });
                        }
                    }
                    else if (cutItems != null && cutItems.Any())
                    {
                        //判断剪切板的文件是否是目标文件的子节点
                        var items = await Task.WhenAll(cutItems.Select(async item =>
                        {
                            // Looks up each cut item's parent, passing false as the second
                            // argument, and uses only the first entry of the result.
                            var parents = await context.GetFileSystem().GetParent(item, false);
                            if (parents.Result == Braletor.Galrovio.Tools.Basic.Result.succeed && parents.Data.FirstOrDefault() is { } parent)
                            {
                                // An item whose parent is already the target becomes null, because
                                // moving it would change nothing.
                                return parent.Id != directory.Id ? item : null;
                            }
                            // If the lookup fails or returns no parent, the item is kept and the
                            // move is attempted.
                            return item;
                        }));
                        // For example, cutting A, whose parent is the target, and B, whose parent
                        // is elsewhere, leaves only B to move. If every item is filtered out,
                        // nothing is moved and the cut list stays set.
                        items = items.Where(item => item != null).ToArray();
                        if (items.Any())
                        {
                            var result = await context.GetFileSystem().Move(items, directory, true);
                            if (result.Result == Braletor.Galrovio.Tools.Basic.Result.succeed)
                            {
                                //如果是粘贴到当前目录，添加到目录列表
                                if (directory == context.GetCurrentDirectory())
                                {
                                    context.AddItems(items);
                                }
                                else
                                {
                                    // Items cut from the current directory leave its listing.
                                    context.RemoveItems(items);
                                }
                                // The cut list is cleared only after a successful move; if the
                                // move fails, it stays set.
                                context.SetCutItems(null);
                                // ResultItems holds the full cut list, including any items dropped
                                // by the parent check.
                                SetExecutionData(executionId,
                                    new PasteExecutionData
                                    {
                                        SourceItems = cutItems,
                                        ResultItems = cutItems,
                                        TargetDirectory = directory
                                    });
                            }
                        }
                    }
                    else
                    {
                        // Reached when both lists are null or empty.
                        context.GetViewService()?.NotifyError("没有复制或剪切文件");
                    }

                }
                catch (Exception ex)
                {
                    this.Error(ex);
                    context.GetViewService()?.NotifyError("粘贴失败");
                }
            });
        }
    }

    /// <summary>
    /// Result of a paste: SourceItems are the copied or cut items, and TargetDirectory is the
    /// resolved target.
    /// </summary>
    public class PasteExecutionData : ExecutionData
    {
        public FileSystemItem[] ResultItems { get; internal set; }
        public FileSystemItem[] SourceItems { get; internal set; }
        public DirectoryItem TargetDirectory { get; internal set; }
    }
}
