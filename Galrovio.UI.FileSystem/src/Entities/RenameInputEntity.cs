using Braletor.Galrovio.UI.Attributes;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// The input form for renaming. AllowEmpty is false, so the form must not accept a blank new
    /// name.
    /// </summary>
    [GalrovioInput(Label = "重命名")]
    internal class RenameInputEntity
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the new name.
        /// </summary>
        /// <value>The name.</value>
        [GalrovioInputProperty(Label = "新名称", AllowEmpty = false)]
        public string Name { get; set; }

        #endregion
    }
}
