using System;
using Braletor.Galrovio.Tools.Basic;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// List item options.
    /// </summary>
    public class ListItemOptions
    {
        /// <summary>
        /// Gets or sets the category identifier.
        /// </summary>
        public EntityId CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the pattern to filter the items.
        /// </summary>
        public string Pattern { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public DateTime EndTime { get; set; } = DateTime.Now;

        /// <summary>
        /// Gets or sets the page.
        /// </summary>
        public PageItem Page { get; set; } = new PageItem();

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gets or sets whether the listing is for the directory tree, which shows directories only.
        /// </summary>
        public bool IsForDirectoryTree { get; set; }
    }
}
