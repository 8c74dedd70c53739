using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  移动的传输对象
    /// </summary>
    public class DropExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        /// Gets the dropped items.
        /// </summary>
        /// <value>The dropped items.</value>
        public FileSystemItem[] DroppedItems { get; internal set; }

        /// <summary>
        /// Gets the target directory identifier.
        /// </summary>
        /// <value>The target directory identifier.</value>
        public EntityId TargetDirectoryId { get; internal set; }

        #endregion
    }
}
