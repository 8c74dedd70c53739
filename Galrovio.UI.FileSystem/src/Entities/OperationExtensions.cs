using System;

namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    public static class OperationExtensions
    {
        #region Public Methods

        /// <summary>
        /// Returns the name of the current enumerastion instance.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The name.</returns>
        public static string Name(this PredefinedCommands command)
        {
            // Returns null for a value that is not a defined member of the enum, so keys built
            // from casts may be null.
            return Enum.GetName(typeof(PredefinedCommands), command);
        }

        #endregion
    }
}
