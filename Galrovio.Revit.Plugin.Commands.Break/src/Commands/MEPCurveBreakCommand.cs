/*
 * Runs the Revit command that breaks an MEP curve, handing the real work to an
 * IMEPCurveBreakProcessor resolved from the container. DoJob builds a context from the options,
 * asks the processor whether a break is possible, then runs picking and breaking inside one manual
 * transaction. Picking comes before the break, because the break reads the references that picking
 * stores in the context. The options object is static, so settings chosen in the UI persist across
 * every instance of this command.
 */
using Autodesk.Revit.Attributes;
using Braletor.Galrovio.Revit.Exceptions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Feedback;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Views;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Tools.IoC.Extensions;
using System;
using System.Windows;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class MEPCurveBreakCommand : GalrovioRevitCommand, IUIConfig<BreakMEPCurveCommandOptions>
    {
        /// <summary>
        /// Static, so every instance of the command reads and writes the same settings; it is
        /// created lazily through Options on first use.
        /// </summary>
        private static BreakMEPCurveCommandOptions _options;
        private IMEPCurveBreakProcessor _processor;

        public MEPCurveBreakCommand()
        {
            Container.Singleton(this);
        }

        private BreakMEPCurveCommandOptions Options => _options ?? (_options = new BreakMEPCurveCommandOptions());
        /// <summary>
        /// Resolved once per instance on first use; if the container returns null, DoJob treats
        /// that as unable to break.
        /// </summary>
        private IMEPCurveBreakProcessor Processor => _processor ?? (_processor = Container.GetService<IMEPCurveBreakProcessor>());

        public BreakMEPCurveCommandOptions GetOptions()
        {
            return Options;
        }

        public override string GetName()
        {
            return "管道打断";
        }

        protected override Window CreateUI()
        {
            return new MEPCurveBreakView(this);
        }

        [TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException), "The active view is non-graphical and does not support capture of the focus for pick operations.", "当前视图不支持此操作", Restart = false)]
        protected override void DoJob()
        {
            try
            {
                MEPCurveBreakContext context = new MEPCurveBreakContext(Options);

                // A null processor or a false answer ends the job without opening a transaction or
                // calling StartCommand.
                if (Processor?.CanDoBreak(context) ?? false)
                {
                    HandleJobWithTransaction(() =>
                    {
                        // The handler is attached only while Select runs, so selection counts
                        // reach OnSelectionChanged during picking and not during DoBreak.
                        Processor.SelectionChanged += Processor_SelectionChanged;
                        Processor.Select(context);
                        Processor.SelectionChanged -= Processor_SelectionChanged;
                        Processor.DoBreak(context);
                    }, "管道打断", null);

                    StartCommand();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Built fresh from the current shared options on every call, so it reflects the latest UI
        /// settings.
        /// </summary>
        protected override object GetCommandOptions() => new BreakMEPCurveCommandFeedbackOptions(Options);

        /// <summary>
        /// Passes the processor's integer argument straight through to OnSelectionChanged.
        /// </summary>
        private void Processor_SelectionChanged(object sender, int e)
        {
            OnSelectionChanged(e);
        }
    }
}
