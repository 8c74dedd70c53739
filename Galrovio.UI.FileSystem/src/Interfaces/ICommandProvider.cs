namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;
    using System.Windows.Input;

    using Entities;

    using Braletor.Galrovio.UI.Entities;

    /// <summary>
    /// Defines capabilities of providing command resource
    /// </summary>
    public interface ICommandProvider
    {
        /// <summary>
        /// Get specified command
        /// </summary>
        /// <param name="key">Command key</param>
        /// <returns>Command resource</returns>
        CommandEntity GetCommandByKey(string key);

        /// <summary>
        /// Get specified command
        /// </summary>
        /// <param name="key">Pre-defined command type</param>
        /// <returns>Command resource</returns>
        CommandEntity GetCommandByKey(PredefinedCommands key);

        /// <summary>
        /// Regsiter a command to provider
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="command">Command resource</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(string key, CommandEntity command);

        /// <summary>
        /// Regsiter a command to provider
        /// </summary>
        /// <param name="key">Pre-defined command type</param>
        /// <param name="command">Command resource</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(PredefinedCommands key, CommandEntity command);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="creator">Command creator</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(string key, Func<CommandEntity> creator);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Pre-defined command type</param>
        /// <param name="creator">Command creator</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(PredefinedCommands key, Func<CommandEntity> creator);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <typeparam name="T">Command type</typeparam>
        /// <param name="key">Command key</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand<T>(string key) where T : ICommand;

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <typeparam name="T">Command Type</typeparam>
        /// <param name="key">Pre-defined command type</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand<T>(PredefinedCommands key) where T : ICommand;

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="command">Command instance</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(string key, ICommand command);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Pre-defined command type</param>
        /// <param name="command">Command instance</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(PredefinedCommands key, ICommand command);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="creator">Command creator</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(string key, Func<ICommand> creator);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Pre-defined command type</param>
        /// <param name="creator">Command creator</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommand(PredefinedCommands key, Func<ICommand> creator);

        /// <summary>
        /// Register a command to provider
        /// </summary>
        /// <param name="key">Command key</param>
        /// <param name="handler">Execution data handler</param>
        /// <returns>Command provider</returns>
        ICommandProvider RegisterCommandExecutedHandler(string key, IExecutionDataHandler handler);
    }
}
