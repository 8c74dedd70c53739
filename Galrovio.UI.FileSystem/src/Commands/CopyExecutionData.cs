using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  复制的传输对象
    /// </summary>
    public class CopyExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        ///   Gets the copied items.
        /// </summary>
        /// <value>The copied items.</value>
        public FileSystemItem[] CopiedItems { get; internal set; }

        #endregion
    }
}
