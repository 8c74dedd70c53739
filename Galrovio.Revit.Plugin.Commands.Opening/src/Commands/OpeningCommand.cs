/*
 * Runs the opening command: it loads saved options, builds the opening view, and in DoJob drives
 * an IGeneralOpeningProcessor through a fixed sequence, each step in its own transaction. The
 * sequence is preparation, then a selection step repeated until it settles, then either processing
 * and completion or an abort. Processor events are re-raised from the command, so the view listens
 * only to the command. A shared context holds the selection and a cached view, which CreateUI,
 * BeforeRestart, BeforeUndo and BeforeCancelled clear or keep. Options are written back to disk in
 * Finished.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Braletor.Galrovio.Core.Folders;
using Braletor.Galrovio.Revit.Exceptions;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.EventArguments;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Feedback;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Processors;
using Braletor.Galrovio.Revit.Plugin.Commands.Views;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.UI.Extensions;
using Braletor.Galrovio.Tools.IoC.Extensions;
using System;
using System.IO;
using System.Windows;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class OpeningCommand : GalrovioRevitCommand, IUIConfig<OpeningCommandOptions>, IOpeningUIConfig
    {
        /// <summary>
        /// Set to true, so Options reads the options file only once and keeps the result in the
        /// static field below.
        /// </summary>
        private static readonly bool _useCache = true;

        /// <summary>
        /// Static, so all OpeningCommand instances in the process share one loaded options object,
        /// which Finished writes back to disk.
        /// </summary>
        private static OpeningCommandOptions _options;
        private OpeningCommandContext _context;

        private IGeneralOpeningProcessor _generalOpeningProcessor;

        /// <summary>
        /// This command is a wrapper for <see cref="GeneralOpeningProcessor"/>.
        /// </summary>
        public OpeningCommand()
            : base()
        {
            Container.Singleton(this);
        }

        public event EventHandler<string> LinkedModelSelected;

        public event EventHandler<int> LinkedSelectionChanged;

        public event EventHandler<PromptEventArgs> PromptChanged;

        public bool IsSwitchingSelectionMode
        {
            get; set;
        }

        internal OpeningCommandContext Context
        {
            get
            {
                // Created on first use from Options, so the context works on the same options
                // object that Finished later saves.
                return _context ?? (_context = new OpeningCommandContext(Options));
            }
        }

        internal OpeningCommandOptions Options
        {
            get
            {
                if (_useCache)
                {
                    // If Read returns null, a default options object is created and cached
                    // instead, and Finished later writes it to disk.
                    return _options ?? (_options = GetOptionsStorage<OpeningCommandOptions>(StoragePath).Read() ?? new OpeningCommandOptions());
                }

                return GetOptionsStorage<OpeningCommandOptions>(StoragePath).Read() ?? new OpeningCommandOptions();
            }
        }

        /// <summary>
        /// Gets the <see cref="IGeneralOpeningProcessor"/> instance.
        /// </summary>
        private IGeneralOpeningProcessor GeneralOpeningProcessor
        {
            get
            {
                // Resolved from Container once per command instance and reused by every DoJob
                // call, which is why DoJob must detach its handlers each time.
                return _generalOpeningProcessor ?? (_generalOpeningProcessor = Container.GetService<IGeneralOpeningProcessor>());
            }
        }

        /// <summary>
        /// Gets the path of the option storage on disk.
        /// </summary>
        private string StoragePath
        {
            // Options are kept in opening_options.json directly under the content root folder.
            get => Path.Combine(ContentFolder.Default.RootPath, "opening_options.json");
        }

        public void CompleteLinkedMultiSelection()
        {
            // Any exception from the click is caught and ignored, so the view gets no error back
            // from this call.
            try
            {
                //点击对话框中的完成按钮，完成选择
                RevitWindowExtensions.ClickCompleteButtonInDialogBar(RevitMainWindow);
            }
            catch (Exception)
            {
                
            }
        }
        public void SwitchSelectionMode()//click relink button
        {
            // The flag must be set before Restart, because BeforeRestart reads it to keep the
            // current selection instead of clearing it, and then resets it.
            IsSwitchingSelectionMode = true;
            Restart();
        }
        
        public OpeningCommandOptions GetOptions()
        {
            return Options;
        }

        /// <summary>
        /// Gets the name of this command.
        /// </summary>
        /// <returns></returns>
        public override string GetName()
        {
            return "一键开洞";
        }

        /// <summary>
        /// Creates the <see cref="OpeningView"/> for this command.
        /// </summary>
        /// <returns><inheritdoc/></returns>
        protected override Window CreateUI()
        {
            // Clearing the selection and the cached view first means a new view starts with no
            // picks left over from an earlier run.
            Context.ClearSelection();
            Context.ClearViewCache();
            // This command is passed for both arguments, since it implements both the options
            // config and the opening UI config interfaces.
            return new OpeningView(this, this);
        }

        /// <summary>
        /// Creates openings.
        /// </summary>
        [TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException), "The active view is non-graphical and does not support capture of the focus for pick operations.", "当前视图不支持此操作", Restart = false)]
        protected override void DoJob()
        {
            try
            {
                // Nothing runs if the processor could not be resolved or CanProcessOpening returns
                // false; the null-conditional with ?? false covers both cases.
                if (GeneralOpeningProcessor?.CanProcessOpening(Context) ?? false)
                {
                    try
                    {
                        // PromptChanged stays attached for the whole job, so prompts from every
                        // step reach the view.
                        GeneralOpeningProcessor.PromptChanged += GeneralOpeningProcessor_PromptChanged;

                        HandleJobWithTransaction(() => GeneralOpeningProcessor.Prepare(Context), "开洞预备");//PreWork

                        OpeningSelectionResults result = OpeningSelectionResults.Invalid;
                        // Each pass runs Select in a fresh transaction; Invalid and Continue
                        // repeat the loop, and Proceed or RollBack end it. For example, Continue,
                        // Continue, Proceed gives three selection transactions.
                        do
                        {
                            HandleJobWithTransaction(() =>
                            {
                                // Selection events are attached only around Select and removed
                                // right after it, so they are live only while the user picks.
                                GeneralOpeningProcessor.SelectionChanged += GeneralOpeningProcessor_SelectionChanged;
                                GeneralOpeningProcessor.LinkedModelSelected += GeneralOpeningProcessor_LinkedModelSelected;
                                GeneralOpeningProcessor.LinkedSelectionChanged += GeneralOpeningProcessor_LinkedSelectionChanged;

                                result = GeneralOpeningProcessor.Select(Context);

                                GeneralOpeningProcessor.LinkedSelectionChanged -= GeneralOpeningProcessor_LinkedSelectionChanged;
                                GeneralOpeningProcessor.LinkedModelSelected -= GeneralOpeningProcessor_LinkedModelSelected;
                                GeneralOpeningProcessor.SelectionChanged -= GeneralOpeningProcessor_SelectionChanged;

                                // Returns false only for RollBack; HandleJobWithTransaction
                                // receives this value for the selection transaction.
                                return result != OpeningSelectionResults.RollBack;
                            }, "开洞选择");
                        } while (result != OpeningSelectionResults.Proceed &&
                                 result != OpeningSelectionResults.RollBack);

                        switch (result)
                        {

                            case OpeningSelectionResults.Proceed:
                                // Processing and completion use two separate transactions, so
                                // CompleteOut runs only after the opening transaction has been
                                // handled.
                                HandleJobWithTransaction(() => GeneralOpeningProcessor.ProcessOpening(Context), "开洞进行");//core

                                HandleJobWithTransaction(() => GeneralOpeningProcessor.CompleteOut(Context), "开洞结束");//PostWork
                                break;
                            case OpeningSelectionResults.RollBack:
                                // On RollBack only AbortOut runs, and ProcessOpening is skipped.
                                HandleJobWithTransaction(() => GeneralOpeningProcessor.AbortOut(Context), "开洞中止");//rollback
                                break;
                        }

                        GeneralOpeningProcessor.PromptChanged -= GeneralOpeningProcessor_PromptChanged;

                        // Reached only after a normal finish; an exception skips StartCommand but
                        // still passes through the finally block.
                        StartCommand();
                    }
                    finally
                    {
                        // Detaches every handler even when a step threw. Removing a handler that
                        // is not attached does nothing, so repeating this after a normal run is
                        // harmless. Without it, the cached processor would raise each event one
                        // more time on every later run.
                        GeneralOpeningProcessor.PromptChanged -= GeneralOpeningProcessor_PromptChanged;

                        GeneralOpeningProcessor.SelectionChanged -= GeneralOpeningProcessor_SelectionChanged;
                        GeneralOpeningProcessor.LinkedModelSelected -= GeneralOpeningProcessor_LinkedModelSelected;
                        GeneralOpeningProcessor.LinkedSelectionChanged -= GeneralOpeningProcessor_LinkedSelectionChanged;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Forwards the processor's linked selection count through the command's own event.
        /// </summary>
        private void GeneralOpeningProcessor_LinkedSelectionChanged(object sender, int e)
        {
            OnLinkedSelectionChanged(e);
        }

        private void GeneralOpeningProcessor_LinkedModelSelected(object sender, string e)
        {
            OnLinkedModelSelected(e);
        }

        private void OnLinkedModelSelected(string linkedModelName)
        {
            LinkedModelSelected?.Invoke(this, linkedModelName);
        }

        private void OnLinkedSelectionChanged(int linkedSelectionCount)
        {
            LinkedSelectionChanged?.Invoke(this, linkedSelectionCount);
        }

        protected override void Finished()
        {
            base.Finished();
            // Stores the shared options after the base finish logic, so changes made in the view
            // carry over to the next run.
            GetOptionsStorage<OpeningCommandOptions>(StoragePath).Store(Options);
        }

        protected override object GetCommandOptions()
        {
            return new OpeningCommandFeedbackOptions(Options);
        }

        protected override void BeforeRestart()
        {
            // A restart from SwitchSelectionMode resets the flag and caches the view with the
            // selection kept. Any other restart clears the selection before caching. In both
            // branches nothing is cached when FirstGroupCount is 0.
            if (IsSwitchingSelectionMode)
            {
                IsSwitchingSelectionMode = false;
                if (Context.FirstGroupCount > 0)
                {
                    Context.CacheView();
                }
            }
            else
            {
                if (Context.FirstGroupCount > 0)
                {
                    Context.ClearSelection();
                    Context.CacheView();
                }
            }
            base.BeforeRestart();
        }


        protected override void BeforeUndo()
        {
            // Undo drops the current selection before the base undo handling runs, and cancel does
            // the same below.
            Context.ClearSelection();
            base.BeforeUndo();
        }

        protected override void BeforeCancelled()
        {
            Context.ClearSelection();
            base.BeforeCancelled();
        }

        private void GeneralOpeningProcessor_PromptChanged(object sender, PromptEventArgs e)
        {
            // Re-raised with this command as the sender.
            PromptChanged?.Invoke(this, e);
        }

        private void GeneralOpeningProcessor_SelectionChanged(object sender, int e)
        {
            // Selection counts go through the base class's OnSelectionChanged rather than through
            // an event declared here.
            OnSelectionChanged(e);
        }
    }
}
