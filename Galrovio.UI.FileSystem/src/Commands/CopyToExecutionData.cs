using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  复制的传输对象
    /// </summary>
    public class CopyToExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        ///   Gets the copied items.
        /// </summary>
        /// <value>The copied items.</value>
        public FileSystemItem[] CopiedItems { get; internal set; }

        /// <summary>
        /// Gets the copying items.
        /// </summary>
        /// <value>The copying items.</value>
        public FileSystemItem[] CopingItems { get; internal set; }


        /// <summary>
        /// Gets the target directory identifier.
        /// </summary>
        /// <value>The target directory identifier.</value>
        public EntityId TargetDirectoryId { get; internal set; }

        #endregion
    }
}
