using System;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// A file system entry that carries an operation rather than a file or folder. The inherited
    /// name is overridden with a plain settable property.
    /// </summary>
    public class OperationItem : FileSystemItem
    {
        #region Ctor

        /// <summary>
        ///   Initializes a new instance of the 
        ///   <see cref="OperationItem" /> class.
        /// </summary>
        public OperationItem(EntityId id, OperationEntity operation)
            : base(id)
        {
            // Stored as given; this constructor does not check for null.
            Operation = operation;
        }

        /// <summary>
        ///   Initializes a new instance of the 
        ///   <see cref="OperationItem" /> class.
        /// </summary>
        public OperationItem(OperationEntity operation)
            : this(new EntityId(Guid.NewGuid()), operation)
        {
        }

        #endregion

        #region Public Properties

        /// <inheritdoc />
        public override string Name { get; set; }
        public OperationEntity Operation { get; }

        #endregion
    }
}
