using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  移动的传输对象
    /// </summary>
    public class MoveToExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        /// Gets the moved items.
        /// </summary>
        /// <value>The moved items.</value>
        public FileSystemItem[] MovedItems { get;internal set; }

        /// <summary>
        /// Gets the target directory identifier.
        /// </summary>
        /// <value>The target directory identifier.</value>
        public EntityId TargetDirectoryId { get; internal set; }

        #endregion
    }
}
