namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;

    using Braletor.Galrovio.UI.Entities;

    /// <summary>
    /// Defines capabilities of register command handler to presentation layer
    /// </summary>
    internal interface ICommandHandler
    {
        /// <summary>
        /// Register command handler to presentation layer to support handling command execuation.
        /// </summary>
        /// <param name="name">Command name</param>
        /// <param name="action">Action to execute against command</param>
        void RegisterCommandHandler(string name, Action<CommandEntity> action);

        /// <summary>
        /// Remove command handler of specified name
        /// </summary>
        /// <param name="name">Command name</param>
        void RemoveHandler(string name);
    }
}
