/*
 * Command that shows the details of one selected file. It is enabled only when exactly one
 * selected item is a FileItem; it then asks the file system to view that item's details and stores
 * the item as execution data under the run's id.
 */
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    using System.Linq;
    using System.Threading.Tasks;
    using Interfaces;

    internal class ViewDetailFileSystemCommand : FileSystemContextCommand
    {
        public override string GetCommandKey()
        {
            return PredefinedCommands.ViewDetail.Name();
        }

        protected override bool CanExecute(IFileSystemContext context)
        {
            var items = context.GetSelectedItems();
            // A null array, several selected items, or a single selected directory leaves the
            // command disabled.
            return items != null && items.Length == 1 && items.First() is FileItem;
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var item = context.GetSelectedItems().FirstOrDefault();
            // If the selection is empty, the method returns early and no execution data is
            // recorded for this run.
            if (null == item)
            {
                return;
            }

            await context.GetFileSystem().ViewDetail(item);
            // This runs only after the awaited ViewDetail call finishes, whatever result wrapper
            // that call returned.
            SetExecutionData(
                executionId,
                new ViewDetailExecutionData
                {
                    Item = item
                });
        }
    }
}
