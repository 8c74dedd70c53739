namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Defines the location that file manager is searching items
    /// </summary>
    public enum SearchLocation
    {
        /// <summary>
        /// Search items in current directory
        /// </summary>
        CurrentDirectory,
        /// <summary>
        /// Search items under top directory
        /// </summary>
        TopDirectory
    }
}
