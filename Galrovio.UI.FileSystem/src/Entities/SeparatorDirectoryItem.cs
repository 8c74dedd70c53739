using Braletor.Galrovio.Tools.Basic;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    ///   Represents the breadcrumb separator.
    /// </summary>
    internal class SeparatorDirectoryItem
        : DirectoryItem
    {
        #region Ctor

        /// <summary>
        ///   Initializes a new instance of the 
        ///   <see cref="SeparatorDirectoryItem" /> class.
        /// </summary>
        public SeparatorDirectoryItem()
            : base(new EntityId("BreadCrumbSeparator"))
        {
            // The separator has a fixed id, so every separator instance compares equal by id.
            Name = ">";
        }

        #endregion
    }
}
