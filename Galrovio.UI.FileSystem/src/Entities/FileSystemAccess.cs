namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Defines the type of file system access
    /// </summary>
    public enum FileSystemAccess
    {
        /// <summary>
        /// Read access
        /// </summary>
        Read,
        /// <summary>
        /// Write access
        /// </summary>
        Write,
    }
}
