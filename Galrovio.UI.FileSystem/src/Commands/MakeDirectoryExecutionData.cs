using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    /// <summary>
    ///  新建文件夹的传输对象
    /// </summary>
    public class MakeDirectoryExecutionData
        : ExecutionData
    {
        #region Public Properties

        /// <summary>
        ///   Gets the directory name.
        /// </summary>
        /// <value>The directory name.</value>
        public string DirectoryName { get; internal set; }

        /// <summary>
        ///   Gets the parent directory id.
        /// </summary>
        /// <value>The parent directory id.</value>
        public EntityId ParentDirectoryId { get; internal set; }

        #endregion
    }
}
