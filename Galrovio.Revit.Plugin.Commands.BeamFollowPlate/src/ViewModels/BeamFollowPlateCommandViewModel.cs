/*
 * Backs the beam-follow-plate command window. It turns the option models held by the shared config
 * into checkable item view models, exposes abort and undo commands, and shows tip text with chosen
 * lines highlighted. The item lists are built from Config.GetOptions() on first read and cached
 * after that. Each item gets the same config, so a toggle can call Config.Restart(). The running
 * command reports back through Prompt, ReportAbortState and ReportUndoSate, which raise the change
 * notifications the window binds to.
 */
using System.Linq;
using System.Windows.Input;

using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;
using Braletor.Galrovio.UI.Commands;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class BeamFollowPlateCommandViewModel
        : GalrovioRevitCommandViewModel<BeamFollowPlateCommandOptions>, ICommandConfig
    {
        private ICommand _abortCommand = null;
        private BeamPlateAlignViewModel[] _beamPlateAligns = null;
        private bool _canAbort = false;
        private bool _canUndo = false;
        private SelectionModeViewModel[] _selectionModeViewModels;
        private SupportedPlateViewModel[] _supportedPlates = null;
        private SwitchTextViewModel[] _tipTexts = null;
        private ICommand _undoCommand = null;

        public BeamFollowPlateCommandViewModel(IUIConfig<BeamFollowPlateCommandOptions> config)
            : base(config)
        {
            Refresh();
        }
        public ICommand AbortCommand => _abortCommand ?? (
            _abortCommand = new DelegateCommand(
                parameter =>
                {
                    Config.Restart();
                }));
        /// <summary>
        /// Built once from the options present at first read; after that the cached array is
        /// returned, so models added to the options later are not picked up.
        /// </summary>
        public BeamPlateAlignViewModel[] BeamPlateAligns => _beamPlateAligns ?? (
            _beamPlateAligns = Config.GetOptions()
                .BeamPlateAlignModels
                .Select(model => new BeamPlateAlignViewModel(model, Config))
                .ToArray());
        public bool CanAbort
        {
            get { return _canAbort; }
            set { _canAbort = value; OnPropertyChanged(nameof(CanAbort)); }
        }
        public bool CanUndo
        {
            get { return _canUndo; }
            set { _canUndo = value; OnPropertyChanged(nameof(CanUndo)); }
        }
        public SelectionModeViewModel[] SelectionModes => _selectionModeViewModels ?? (
            _selectionModeViewModels = Config.GetOptions()
                .SelectionModeModels
                .Select(model => new SelectionModeViewModel(model, Config))
                .ToArray());
        public SupportedPlateViewModel[] SupportedPlates => _supportedPlates ?? (
            _supportedPlates = Config.GetOptions()
                .SupportedPlateModels
                .Select(model => new SupportedPlateViewModel(model, Config))
                .ToArray());
        public SwitchTextViewModel[] TipTexts
        {
            get { return _tipTexts; }
            set { _tipTexts = value; OnPropertyChanged(nameof(TipTexts)); }
        }
        public ICommand UndoCommand => _undoCommand ?? (
            _undoCommand = new DelegateCommand(
                parameter =>
                {
                    Config.Undo();
                }));
        public void Prompt(string[] tips, params int[] highlightIndexes)
        {
            // Every tip starts switched off; tips must not be null, because Select throws on a
            // null source.
            var switchTexts = tips.Select(
                tip => new SwitchTextViewModel(tip, false)).ToList();
            // This is null only when a caller passes null explicitly; calling Prompt(tips) with no
            // indexes gives an empty array and highlights nothing.
            if (highlightIndexes != null)
            {
                highlightIndexes
                    .Distinct()
                    .Where(index => index >= 0 && index < switchTexts.Count())
                    .ToList()
                    .ForEach(
                        index =>
                        {
                            switchTexts[index].SwitchOn = true;
                        });
            }
            // Assigned as one new array, so the window receives a single TipTexts change instead
            // of one per item.
            TipTexts = switchTexts.ToArray();
        }
        public void ReportAbortState(bool canAbort)
        {
            CanAbort = canAbort;
        }
        public void ReportProgress(int progress, string message)
        {
        }
        public void ReportUndoSate(bool canUndo)
        {
            CanUndo = canUndo;
        }
        private void Refresh()
        {
            // Writes the fields directly, without notifications, because it runs from the
            // constructor before anything can be bound to them.
            _canAbort = false;
            _canUndo = false;
        }
    }
}
