using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  删除的传输对象
    /// </summary>
    public class DeleteExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        ///   Gets the deleted items.
        /// </summary>
        /// <value>The deleted items.</value>
        public FileSystemItem[] DeletedItems { get; internal set; }

        #endregion
    }
}
