namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Paging state, where the first page is 1. A page holds up to 60 entries unless the capacity
    /// is changed.
    /// </summary>
    public class PageItem
    {
        #region Public Properties

        /// <summary>
        ///   Gets the page.
        /// </summary>
        /// <value>The page.</value>
        public int Page { get; set; } = 1;

        /// <summary>
        /// Gets the capacity of the page.
        /// </summary>
        /// <value>The capacity of the page.</value>
        public int PageCapacity { get; set; } = 60;

        #endregion
    }
}
