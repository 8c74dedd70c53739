/*
 * Registry that maps string keys, or PredefinedCommands names, to factories for CommandEntity
 * objects and hands the entities out by key. Every registration overload ends in
 * RegisterCommand(string, Func<CommandEntity>). That overload wraps the creator in a Lazy, so each
 * key yields one cached entity, which gets the current Context and, for a FileSystemCommand, an
 * Executed subscription. Each lookup notifies the named command handlers with the returned entity.
 * Executions that carry data go to the IExecutionDataHandler registered for the command's key, and
 * the constructor preregisters fifteen predefined commands.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Commands;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Events;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    public class CommandProvider : LogObject, ICommandProvider, ICommandHandler
    {
        private ConcurrentDictionary<string, Func<CommandEntity>> _commands;
        private ConcurrentDictionary<string, IExecutionDataHandler> _fileSystemHandler;
        private ConcurrentDictionary<string, Action<CommandEntity>> _handlers;

        public CommandProvider()
        {
            // Each type is created through Activator.CreateInstance when its key is first looked
            // up, so it needs a public parameterless constructor; a failure shows at that lookup,
            // not here.
            this.RegisterCommand<OpenDirectoryFileSystemCommand>(PredefinedCommands.OpenDirectory)
                .RegisterCommand<UploadFileSystemCommand>(PredefinedCommands.UploadFile)
                .RegisterCommand<UploadDirectoryFileSystemCommand>(PredefinedCommands.UploadDirectory)
                .RegisterCommand<MakeDirectoryFileSystemCommand>(PredefinedCommands.MakeDirectory)
                .RegisterCommand<CopyFileSystemCommand>(PredefinedCommands.Copy)
                .RegisterCommand<CopyToFileSystemCommand>(PredefinedCommands.CopyTo)
                .RegisterCommand<PasteFileSystemCommand>(PredefinedCommands.Paste)
                .RegisterCommand<MoveToFileSystemCommand>(PredefinedCommands.MoveTo)
                .RegisterCommand<CutFileSystemCommand>(PredefinedCommands.Cut)
                .RegisterCommand<ViewDetailFileSystemCommand>(PredefinedCommands.ViewDetail)
                .RegisterCommand<DeleteFileSystemCommand>(PredefinedCommands.Delete)
                .RegisterCommand<RefreshFileSystemCommand>(PredefinedCommands.Refresh)
                .RegisterCommand<RenameFileSystemCommand>(PredefinedCommands.Rename)
                .RegisterCommand<SearchFileSystemCommand>(PredefinedCommands.Search)
                .RegisterCommand<OpenFileFileSystemCommand>(PredefinedCommands.OpenFile);
        }

        public ConcurrentDictionary<string, Func<CommandEntity>> CommandFactories => _commands ?? (_commands = new ConcurrentDictionary<string, Func<CommandEntity>>());

        /// <summary>
        /// Read when a command is first created and on each Executed event; a command created
        /// before Context is set keeps the value it got at creation.
        /// </summary>
        internal IFileSystemContext Context { get; set; }
        private ConcurrentDictionary<string, IExecutionDataHandler> CommandExecutedHandlers => _fileSystemHandler ?? (_fileSystemHandler = new ConcurrentDictionary<string, IExecutionDataHandler>());

        private ConcurrentDictionary<string, Action<CommandEntity>> CommandHandlers => _handlers ?? (_handlers = new ConcurrentDictionary<string, Action<CommandEntity>>());

        /// <summary>
        /// A second registration under the same name replaces the first action.
        /// </summary>
        public void RegisterCommandHandler(string name, Action<CommandEntity> action)
        {
            CommandHandlers.AddOrUpdate(name, action, (n, a) => action);
        }

        public void RemoveHandler(string name)
        {
            Action<CommandEntity> a;
            // A name that is not registered is ignored.
            CommandHandlers.TryRemove(name, out a);
        }

        public CommandEntity GetCommandByKey(string key)
        {
            // An unknown key returns null without notifying any handler.
            if (CommandFactories.ContainsKey(key))
            {
                // Because the factory reads a Lazy, every lookup of a key returns the same entity
                // until the key is registered again.
                var command = CommandFactories[key]?.Invoke();

                (command?.Command as IRaiseCanExecuteChanged)?.RaiseCanExecuteChanged();

                // Every handler sees every lookup, repeated ones included, and a null command is
                // passed on as well; the values are copied to a list so the handlers run over a
                // snapshot.
                CommandHandlers.Values.ToList().ForEach(handler => handler?.Invoke(command));

                return command;
            }

            return null;
        }

        public CommandEntity GetCommandByKey(PredefinedCommands key)
        {
            return GetCommandByKey(key.Name());
        }

        public ICommandProvider RegisterCommand(string key, CommandEntity command)
        {
            // Context is set here and again by the Lazy wrapper; both read the provider's Context
            // at the time of the first lookup.
            Func<CommandEntity> a = () =>
            {
                command.Context = Context;
                return command;
            };
            return RegisterCommand(key, a);
        }

        public ICommandProvider RegisterCommand(PredefinedCommands key, CommandEntity command)
        {
            return RegisterCommand(key.Name(), command);
        }

        public ICommandProvider RegisterCommand(string key, Func<CommandEntity> creator)
        {
            // Lazy makes the creator run at most once per registration, so Context and the
            // Executed subscription are applied to a single instance.
            var command = new Lazy<CommandEntity>(() =>
            {
                var cmd = creator?.Invoke();
                if (cmd != null)
                {
                    cmd.Context = Context;

                    if (cmd.Command is FileSystemCommand fileSystemCommand)
                    {
                        // Unsubscribing first keeps the handler attached once when the same
                        // command object is registered under several keys.
                        fileSystemCommand.Executed -= FileSystemCommand_Executed;
                        fileSystemCommand.Executed += FileSystemCommand_Executed;
                    }
                }

                return cmd;
            });

            Func<CommandEntity> commandCreator = () => command.Value;

            // Registering a key again drops the old Lazy and its cached entity, so the next lookup
            // builds a new one; FileDefaultOperationService does this for the OpenFile entry made
            // by this constructor.
            CommandFactories.AddOrUpdate(key, commandCreator, (k, o) => commandCreator);

            return this;
        }

        public ICommandProvider RegisterCommand(PredefinedCommands key, Func<CommandEntity> creator)
        {
            return RegisterCommand(key.Name(), creator);
        }

        public ICommandProvider RegisterCommand<T>(string key) where T : ICommand
        {
            Func<CommandEntity> a = () => new CommandEntity((ICommand) Activator.CreateInstance(typeof(T)));
            return RegisterCommand(key, a);
        }

        public ICommandProvider RegisterCommand<T>(PredefinedCommands key) where T : ICommand
        {
            return RegisterCommand<T>(key.Name());
        }

        public ICommandProvider RegisterCommand(string key, ICommand command)
        {
            // The same command object backs the entity, and the Lazy still creates only one
            // wrapper around it.
            Func<CommandEntity> a = () => new CommandEntity(command);
            return RegisterCommand(key, a);
        }

        public ICommandProvider RegisterCommand(PredefinedCommands key, ICommand command)
        {
            return RegisterCommand(key.Name(), command);
        }

        public ICommandProvider RegisterCommand(string key, Func<ICommand> creator)
        {
            Func<CommandEntity> a = () => new CommandEntity(creator?.Invoke());
            return RegisterCommand(key, a);
        }

        public ICommandProvider RegisterCommand(PredefinedCommands key, Func<ICommand> creator)
        {
            return RegisterCommand(key.Name(), creator);
        }

        public ICommandProvider RegisterCommandExecutedHandler(string key, IExecutionDataHandler handler)
        {
            // Replaces any handler already stored for the key.
            CommandExecutedHandlers.AddOrUpdate(key, k => handler, (k, v) => handler);
            return this;
        }

        private void FileSystemCommand_Executed(object sender, FileSystemCommandEventArgs e)
        {
            if (sender is FileSystemCommand command)
            {
                if (e.Data != null)
                {
                    // The handler is chosen by the key the command reports for itself, not by the
                    // key it was registered under.
                    var key = command.GetCommandKey();

                    if (CommandExecutedHandlers.TryGetValue(key, out var handler))
                    {
                        // Passes the provider's Context at execution time, which can differ from
                        // the Context the command received at creation.
                        handler?.Handle(e.Data, Context);
                    }
                }
            }
        }
    }
}
