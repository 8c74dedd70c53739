namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Defines status of file manager
    /// </summary>
    public enum FileSystemStatus
    {
        /// <summary>
        /// Current status is browsing
        /// </summary>
        Browse,
        /// <summary>
        /// Current status is searching
        /// </summary>
        Search,
        /// <summary>
        /// Current status is loading
        /// </summary>
        Loading
    }
}
