using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Braletor.Galrovio.Tools.Basic;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Represents an item in a file system.
    /// </summary>
    public abstract class FileSystemItem
    {
        

        /// <summary>
        /// Creates a new instance of <see cref="FileSystemItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        protected FileSystemItem(EntityId id)
            : this(id, null)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="FileSystemItem" />.
        /// </summary>
        /// <param name="id">Identifier of the item.</param>
        /// <param name="sourceId">Identifier of the source item.</param>
        protected FileSystemItem(EntityId id, EntityId sourceId)
        {
            Id = id;
            SourceId = sourceId;
        }

        /// <summary>
        /// Creates new instance <see cref="FileSystemItem"/> from another file system item.
        /// </summary>
        /// <param name="item"></param>
        protected FileSystemItem(FileSystemItem item)
        {
            // A copy gets fresh timestamps rather than the source's, with creation and update time
            // set to the same instant.
            var now = DateTime.Now;
            CreateTime = now;
            Id = item.Id;
            Parent = item.Parent;
            SourceId = item.SourceId;
            // Attached data is not copied, so a copy starts with an empty store.
            Thumbnail = item.Thumbnail;
            UpdateTime = now;
        }

        /// <summary>
        /// Gets or sets the create time.
        /// </summary>
        /// <value>
        /// The create time.
        /// </value>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public EntityId Id { get; }

        /// <summary>
        /// Gets or sets the parent.
        /// </summary>
        public DirectoryItem Parent { get; set; }


        /// <summary>
        /// The list is built on the first read and then cached, so later changes to Parent are not
        /// reflected. If Parent is null, the list holds a single null entry.
        /// </summary>
        private IEnumerable<DirectoryItem> _parentSource;

        /// <summary>
        /// Gets the parents.
        /// </summary>
        public IEnumerable<DirectoryItem> ParentSource =>
            _parentSource
            ?? (_parentSource = new List<DirectoryItem> { Parent });

        /// <summary>
        /// Gets the source identifier.
        /// </summary>
        public EntityId SourceId { get; }

        /// <summary>
        /// Gets or sets the thumbnail.
        /// </summary>
        public object Thumbnail { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        /// <value>
        /// The update time.
        /// </value>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// A concurrent dictionary lets values be read and written from several threads without
        /// extra locking. It is created on first use.
        /// </summary>
        private ConcurrentDictionary<string, object> _attachedData;

        private ConcurrentDictionary<string, object> AttachedData =>
            _attachedData ?? (_attachedData = new ConcurrentDictionary<string, object>());

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is FileSystemItem other)
            {
                // Equality rests only on Id, so two items with the same Id are equal even when
                // their names or types differ.
                return Equals(other);
            }
            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A null Id hashes to 0, which keeps the hash consistent with Equals treating two null
            // Ids as equal.
            if (Id == null) return 0;
            return Id.GetHashCode();
        }

        /// <summary>
        /// Gets the value by key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public object GetValue(string key)
        {
            if (AttachedData.TryGetValue(key, out var res))
            {
                return res;
            }

            return null;
        }

        /// <summary>
        /// Sets the value by key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetValue(string key, object value)
        {
            // The value is added or overwritten. Storing null keeps the key present, but GetValue
            // returns null either way.
            AttachedData.AddOrUpdate(key, value, (k, v) => value);
        }

        /// <summary>
        /// Checks equality with another <see cref="FileSystemItem"/> by comparing their identifier.
        /// </summary>
        /// <param name="other">Another <see cref="FileSystemItem"/>.</param>
        /// <returns>True if equals, otherwise, false.</returns>
        protected bool Equals(FileSystemItem other)
        {
            // The static object.Equals handles a null Id on either side. Passing a null other
            // throws here, but the overrides above never do that.
            return Equals(Id, other.Id);
        }

        /// <summary>
        /// Checks whether two items are equal.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>If equals, the result will be true, otherwise, false.</returns>
        public static bool operator ==(FileSystemItem left, FileSystemItem right)
        {
            // object.Equals checks for null and for reference equality first, so comparing with
            // null never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Checks whether two items are not equal.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns>If equals, the result will be false, otherwise, true.</returns>
        public static bool operator !=(FileSystemItem left, FileSystemItem right)
        {
            return !Equals(left, right);
        }
    }
}
