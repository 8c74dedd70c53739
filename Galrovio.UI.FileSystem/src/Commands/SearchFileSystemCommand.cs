/*
 * Runs a keyword search, or returns to the root directory when the search box is blank. A
 * non-blank keyword triggers RefreshFileSystem with true. After that, the keyword the context
 * reports as searched and the count of listed items are recorded.
 */
using System;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    internal class SearchFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.Search.Name();
        }


        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                //如果搜索框为空，打开根目录，否则执行搜索
                if (string.IsNullOrWhiteSpace(context.GetInputtingKeyWord()))
                {
                    // On blank input, the root directory is fetched and opened if the lookup
                    // succeeds with data. No execution data is stored on this path, and a null
                    // file system does nothing.
                    var fileSystem = context.GetFileSystem();
                    if (fileSystem != null)
                    {
                        var result = await fileSystem.GetRootDirectory();
                        if (result.Result == Braletor.Galrovio.Tools.Basic.Result.succeed && result.Data is { } rootDirectory)
                        {
                            await context.ChangeDirectory(rootDirectory);
                        }
                    }
                }
                else
                {
                    // The typed text is read through GetInputtingKeyWord, but the recorded keyword
                    // comes from GetSearchKeyword after the refresh.
                    await context.RefreshFileSystem(true);
                    SetExecutionData(executionId,
                        new SearchExecutionData
                        {
                            Keyword = context.GetSearchKeyword(),
                            ResultCount = context.GetItems().Length
                        });
                }
            }
            catch (Exception ex)
            {
                this.Error(ex);
                context.GetViewService()?.NotifyError("搜索失败");
            }
        }
    }

    public class SearchExecutionData : ExecutionData
    {
        public string Keyword { get; internal set; }
        public int ResultCount { get; internal set; }
    }
}
