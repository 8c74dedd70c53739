namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Two independent flags that tell a refresh whether it touches the uploading directory or
    /// moves to it.
    /// </summary>
    public class RefreshOptions
    {
        #region Public Properties

        /// <summary>
        ///   Gets or sets a value indicating whether this instance is refreshing uploading directory.
        /// </summary>
        /// <value><c>true</c> if this instance is refreshing uploading directory; otherwise, <c>false</c>.</value>
        public bool IsRefreshingUploadingDir { get; set; }

        /// <summary>
        ///   Gets or sets a value indicating whether this instance is refreshing to uploading directory.
        /// </summary>
        /// <value><c>true</c> if this instance is refreshing to uploading directory; otherwise, <c>false</c>.</value>
        public bool IsRefreshingToUploadingDir { get; set; }

        #endregion
    }
}
