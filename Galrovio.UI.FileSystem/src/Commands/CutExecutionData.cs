using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  剪切的传输对象
    /// </summary>
    public class CutExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        ///   Gets the cut items.
        /// </summary>
        /// <value>The cut items.</value>
        public FileSystemItem[] CutItems { get; internal set; }

        #endregion
    }
}
