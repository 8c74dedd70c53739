using System.Threading.Tasks;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///   向上导航命令
    /// </summary>
    internal class NavUpFileSystemCommand
        : FileSystemContextCommand
    {
        #region Ctor

        /// <summary>
        ///   Initializes a new instance of the <see cref="NavUpFileSystemCommand" /> class.
        /// </summary>
        /// <param name="rootDirectory">The root directory.</param>
        public NavUpFileSystemCommand(DirectoryItem rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        #endregion

        #region Private Properties

        /// <summary>
        ///   Gets the RootDirectory.
        /// </summary>
        private DirectoryItem RootDirectory { get; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets the key which identifies the command.
        /// </summary>
        /// <returns>The key.</returns>
        public override string GetCommandKey()
        {
            return PredefinedCommands.NavUp.Name();
        }

        /// <summary>
        ///   Determines whether this instance can execute.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if this instance can execute; otherwise, <c>false</c>.</returns>
        protected override bool CanExecute(IFileSystemContext context)
        {
            // Going up is disabled at the root, which is matched by id and not by reference.
            return context.GetCurrentDirectory().Id != RootDirectory.Id;
        }

        /// <summary>
        ///   Executes the specified context.
        /// </summary>
        /// <param name="executionId"></param>
        /// <param name="context">The context.</param>
        /// <returns>The task.</returns>
        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            var current = context.GetCurrentDirectory();
            // A failed lookup leaves the current folder unchanged and shows no notice.
            var result = await context.GetFileSystem()
                                      .GetParent(current, false);
            if (result.Result == Result.Succeeded)
            {
                // The first returned entry is taken as the parent.
                var item = result.Data[0];
                // No execution data is recorded, so the Executed event carries null.
                await context.ChangeDirectory(item);
            }
        }

        #endregion
    }
}
