/*
 * Backs the pipe-slope command panel. It edits the slope options held by Config, switching between
 * one uniform slope and diameter-based slope tables, and it tracks slope direction, selection
 * prompts, undo and abort. Edits go into two lazily created provider objects, and whichever is
 * active is stored in the options' PipeSlopeValueProvider. Refresh adopts the providers already in
 * the options, so later edits change those same instances. Nearly every setting change ends in
 * Restart, which calls Config.Restart. SelectionChanged supplies a count that drives the prompt
 * text, and CommandFinished refreshes CanUndo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Autodesk.Revit.DB.Plumbing;

using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.SlopeValueProviders;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class PipeSlopeViewModel : GalrovioRevitCommandViewModel<PipeSlopeOptions>
    {
        /// <summary>
        /// Three-part prompt for a single selection; the SelectionCount setter copies the parts
        /// into TipsPart1 to TipsPart3.
        /// </summary>
        private readonly string[] _oneSelectionTips = new string[3] { "操作：请", "点选", "方向" };

        private readonly string[] _twoSelectionTips = new string[3] { "正在进行放坡...", "", "" };

        /// <summary>
        /// Prompt parts for no selection; the zero, one and two selection arrays are chosen by
        /// count in the SelectionCount setter.
        /// </summary>
        private readonly string[] _zeroSelectionTips = new string[3] { "操作：请", "点选", "水管" };

        private ICommand _abortCommand;

        private ICommand _addPairCommand;

        private bool _canAbort;

        private bool _canUndo;

        /// <summary>
        /// Created on first use through CovariantValueProvider, or replaced by Refresh with the
        /// provider already held in the options.
        /// </summary>
        private CovariantSlopeValueProvider _covariantValueProvider;

        /// <summary>
        /// Index of the selected row in the current diameter table; -1 means none, and
        /// HasSelectedPair follows it.
        /// </summary>
        private int _currentPairIndex = -1;

        private ICommand _deletePairCommand;

        private bool _hasSelectedPair;

        private bool _isCovariantSlopesSelected;

        private bool _isCovariantSlopeValuesCustomSelected;

        private bool _isUniformSlopeSelected;

        private int _selectionCount;

        private bool _slopeUp;

        private string _tipsPart1;

        private string _tipsPart2;

        private string _tipsPart3;

        private ICommand _undoCommand;

        private UniformSlopeValueProvider _uniformValueProvider;

        public PipeSlopeViewModel(IUIConfig<PipeSlopeOptions> config)
            : base(config)
        {
            // Subscribed before Refresh runs, so later selection and command events update the
            // prompts and the undo state.
            Config.SelectionChanged += Config_SelectionChanged;
            Config.CommandFinished += Config_CommandFinished;
            Refresh();
        }

        public ICommand AbortCommand
        {
            get
            {
                // Abort keeps no state of its own; it only restarts the command through Config.
                return _abortCommand ??
                       (_abortCommand = new DelegateCommand(parameter => { Restart(); }));
            }
        }

        public ICommand AddPairCommand
        {
            get
            {
                return _addPairCommand ??
                       (_addPairCommand = new DelegateCommand(parameter =>
                        {
                            double newDiameter, newSlope;
                            var count = CurrentCovariantSlopeValues.Count;
                            // With a valid selection the new row goes after it; otherwise it is
                            // appended.
                            if (CurrentPairIndex >= 0 && CurrentPairIndex < count)
                            {
                                // insert after current index
                                if (CurrentPairIndex == count - 1)
                                {
                                    // After the last row the diameter grows by 5 and the slope is
                                    // 0, so a last row of 100 gives a new pair (105, 0).
                                    newDiameter = CurrentCovariantSlopeValues[CurrentPairIndex].Diameter + 5;
                                    newSlope = 0;
                                }
                                else
                                {
                                    // Between rows the new pair takes the midpoint diameter and
                                    // the next row's slope, so rows 50 and 100, with the upper one
                                    // at 0.01, give (75, 0.01).
                                    newDiameter = (CurrentCovariantSlopeValues[CurrentPairIndex].Diameter
                                                   + CurrentCovariantSlopeValues[CurrentPairIndex + 1].Diameter)
                                            / 2;
                                    newSlope = CurrentCovariantSlopeValues[CurrentPairIndex + 1].Slope;
                                }
                            }
                            else
                            {
                                // insert as last one
                                newDiameter = CurrentCovariantSlopeValues.Count == 0
                                                  ? 50
                                                  : CurrentCovariantSlopeValues[count - 1].Diameter + 5;
                                // An empty table starts at diameter 50 with slope 0; otherwise the
                                // last diameter plus 5 keeps the last row's slope.
                                newSlope = CurrentCovariantSlopeValues.Count == 0 ? 0 : CurrentCovariantSlopeValues[count - 1].Slope;
                            }

                            var pair = new DiameterSlopePair(newDiameter, newSlope);
                            // Same position rule as above: one past the selection, or the end of
                            // the list.
                            int index = CurrentPairIndex >= 0 && CurrentPairIndex < count ? CurrentPairIndex + 1 : count;
                            // The getter returns the group's own List instance, so this insert
                            // changes the provider's table in place.
                            CurrentCovariantSlopeValues.Insert(index, pair);
                            var groupIndex = CurrentGroupIndex;
                            CurrentGroupIndex = 0;
                            // Setting the group to 0 and back reruns the CurrentGroupIndex setter,
                            // which re-raises notifications, recomputes the custom flag and
                            // restarts. It needs at least one group at index 0.
                            CurrentGroupIndex = groupIndex;

                            OnPropertyChanged("CurrentCovariantSlopeValues");

                            // The rules above place the new diameter where ascending sort keeps
                            // it, so this index still names the new row after the next read sorts
                            // the list.
                            CurrentPairIndex = index;

                            Restart();
                        }));
            }
        }

        public bool CanAbort
        {
            get
            {
                return _canAbort;
            }
            set
            {
                _canAbort = value;
                OnPropertyChanged("CanAbort");
            }
        }

        public bool CanUndo
        {
            get
            {
                return _canUndo;
            }
            set
            {
                _canUndo = value;
                OnPropertyChanged("CanUndo");
            }
        }

        public List<DiameterSlopePair> CurrentCovariantSlopeValues
        {
            get
            {
                // Each read sorts the current group's list in place by ascending diameter, so the
                // add and delete commands work on indexes in sorted order.
                var result = CovariantValueProvider.SlopeValuesOptionalList[CurrentGroupIndex].Item2;
                result.Sort(
                    Comparer<DiameterSlopePair>.Create(
                        (x, y) => x.Diameter > y.Diameter ? 1 : x.Diameter < y.Diameter ? -1 : 0));
                return result;
            }
            set
            {
                // The assigned value is not stored. The setter only notifies the view and
                // restarts, because the getter always reads the provider's list for the current
                // group.
                OnPropertyChanged("CurrentCovariantSlopeValues");

                Restart();
            }
        }

        public int CurrentGroupIndex
        {
            get
            {
                // The group selection is kept on the covariant provider, not copied into this view
                // model.
                return CovariantValueProvider.CurrentGroupIndex;
            }
            set
            {
                CovariantValueProvider.CurrentGroupIndex = value;
                // Goes through the CurrentCovariantSlopeValues setter for its notification and
                // restart; an index outside SlopeValuesOptionalList throws.
                CurrentCovariantSlopeValues = SlopeValuesOptionalList[value].Item2;
                // The custom flag is taken from the group name, not from a separate setting.
                IsCovariantSlopeValuesCustomSelected = SlopeValuesOptionalList[value].Item1.Contains("自定义");
                OnPropertyChanged("CurrentGroupIndex");

                Restart();
            }
        }

        public int CurrentPairIndex
        {
            get
            {
                return _currentPairIndex;
            }
            set
            {
                _currentPairIndex = value;
                // HasSelectedPair is derived here, so it stays in step with every index change.
                HasSelectedPair = CurrentPairIndex != -1;

                OnPropertyChanged("CurrentPairIndex");
            }
        }

        public ICommand DeletePairCommand
        {
            get
            {
                return _deletePairCommand ??
                       (_deletePairCommand = new DelegateCommand(parameter =>
                        {
                            var count = CurrentCovariantSlopeValues.Count;
                            if (CurrentPairIndex >= 0 && CurrentPairIndex < count)
                            {
                                var index = CurrentPairIndex;
                                // Removes from the sorted list the getter returned, so the index
                                // refers to the row as shown.
                                CurrentCovariantSlopeValues.RemoveAt(index);
                                var groupIndex = CurrentGroupIndex;
                                CurrentGroupIndex = 0;
                                CurrentGroupIndex = groupIndex;

                                OnPropertyChanged("CurrentCovariantSlopeValues");

                                // The selection stays at the same position when a row follows;
                                // otherwise it moves up one. For example, deleting index 2 of
                                // three rows leaves a count of 2, so index 1 is selected. Deleting
                                // the only row leaves the index unchanged.
                                count--;
                                if (index < count)
                                {
                                    CurrentPairIndex = index;
                                }
                                else
                                {
                                    var @new = index - 1;
                                    if (@new >= 0)
                                    {
                                        CurrentPairIndex = @new;
                                    }
                                }

                                Restart();
                            }
                        }));
            }
        }

        public bool HasSelectedPair
        {
            get
            {
                return _hasSelectedPair;
            }
            set
            {
                _hasSelectedPair = value;
                OnPropertyChanged("HasSelectedPair");
            }
        }

        public bool IsCovariantSlopesSelected
        {
            get
            {
                return _isCovariantSlopesSelected;
            }
            set
            {
                _isCovariantSlopesSelected = value;
                // Only true switches the provider; setting false leaves the options unchanged.
                if (_isCovariantSlopesSelected)
                {
                    SlopeSettingType = SlopeSettingTypes.Covariant;
                }

                OnPropertyChanged("IsCovariantSlopesSelected");
            }
        }

        public bool IsCovariantSlopeValuesCustomSelected
        {
            get
            {
                return _isCovariantSlopeValuesCustomSelected;
            }
            set
            {
                _isCovariantSlopeValuesCustomSelected = value;
                OnPropertyChanged("IsCovariantSlopeValuesCustomSelected");
            }
        }

        public bool IsUniformSlopeSelected
        {
            get
            {
                return _isUniformSlopeSelected;
            }
            set
            {
                _isUniformSlopeSelected = value;
                // Only true installs the uniform provider; setting false leaves the options
                // unchanged.
                if (_isUniformSlopeSelected)
                {
                    SlopeSettingType = SlopeSettingTypes.Uniform;
                }

                OnPropertyChanged("IsUniformSlopeSelected");
            }
        }

        public int SelectionCount
        {
            get
            {
                return _selectionCount;
            }
            set
            {
                _selectionCount = value;
                // Only counts 0, 1 and 2 have prompt text; any other count leaves the current
                // prompt in place.
                switch (_selectionCount)
                {
                    case 0:
                        TipsPart1 = _zeroSelectionTips[0];
                        TipsPart2 = _zeroSelectionTips[1];
                        TipsPart3 = _zeroSelectionTips[2];
                        break;
                    case 1:
                        TipsPart1 = _oneSelectionTips[0];
                        TipsPart2 = _oneSelectionTips[1];
                        TipsPart3 = _oneSelectionTips[2];
                        break;
                    case 2:
                        TipsPart1 = _twoSelectionTips[0];
                        TipsPart2 = _twoSelectionTips[1];
                        TipsPart3 = _twoSelectionTips[2];
                        break;
                    default:
                        break;
                }

                // Abort is offered once at least one element is selected.
                CanAbort = _selectionCount > 0;

                OnPropertyChanged("SelectionCount");
            }
        }

        public bool SlopeUp
        {
            get
            {
                return _slopeUp;
            }
            set
            {
                var origin = _slopeUp;
                _slopeUp = value;
                // Assigning the current value returns before notifying, so the options are not
                // rewritten and the command is not restarted.
                if (origin == _slopeUp)
                {
                    return;
                }

                SlopeDirection = _slopeUp ? SlopeDirections.SlopeUp : SlopeDirections.SlopeDown;
                OnPropertyChanged("SlopeUp");
            }
        }

        public List<Tuple<string, List<DiameterSlopePair>>> SlopeValuesOptionalList
        {
            get
            {
                // Each tuple pairs a group name with its diameter-to-slope rows.
                return CovariantValueProvider.SlopeValuesOptionalList;
            }
        }

        public string TipsPart1
        {
            get
            {
                return _tipsPart1;
            }
            set
            {
                _tipsPart1 = value;
                OnPropertyChanged("TipsPart1");
            }
        }

        public string TipsPart2
        {
            get
            {
                return _tipsPart2;
            }
            set
            {
                _tipsPart2 = value;
                OnPropertyChanged("TipsPart2");
            }
        }

        public string TipsPart3
        {
            get
            {
                return _tipsPart3;
            }
            set
            {
                _tipsPart3 = value;
                OnPropertyChanged("TipsPart3");
            }
        }

        public ICommand UndoCommand
        {
            get
            {
                return _undoCommand ??
                       (_undoCommand = new DelegateCommand(parameter => { Config.Undo(); }));
            }
        }

        public string UniformSlopeValueText
        {
            get
            {
                // Formatted with the invariant culture, and TryParse below tries the same culture
                // first, so the decimal separator matches between the two.
                return UniformSlopeValue.ToString(CultureInfo.InvariantCulture);
            }
            set
            {
                double newValue;
                // Tries the invariant culture first and then the current culture. "0.5" is
                // accepted either way, and "0,5" is accepted where the current culture uses a
                // decimal comma.
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out newValue)
                    || double.TryParse(value, out newValue))
                {
                    UniformSlopeValue = newValue;
                }
                else
                {
                    // Unparseable text is not stored; the notification makes the bound control
                    // re-read the getter and show the last valid value.
                    OnPropertyChanged("UniformSlopeValueText");
                }
            }
        }

        private CovariantSlopeValueProvider CovariantValueProvider
        {
            get
            {
                return _covariantValueProvider ?? (_covariantValueProvider = new CovariantSlopeValueProvider());
            }
        }

        private SlopeDirections SlopeDirection
        {
            set
            {
                // Writes the direction into the options returned by Config, then restarts the
                // command.
                var options = Config.GetOptions();
                options.SlopeDirection = value;
                Restart();
            }
        }

        private SlopeSettingTypes SlopeSettingType
        {
            get
            {
                var options = Config.GetOptions();

                // The mode comes from the type of the active provider rather than from a stored
                // flag.
                if (options.PipeSlopeValueProvider is UniformSlopeValueProvider)
                {
                    return SlopeSettingTypes.Uniform;
                }

                if (options.PipeSlopeValueProvider is CovariantSlopeValueProvider)
                {
                    return SlopeSettingTypes.Covariant;
                }

                // When the provider is neither known type, the getter installs the uniform
                // provider as a side effect and reports Uniform, so reading it can change the
                // options.
                options.PipeSlopeValueProvider = UniformValueProvider;
                return SlopeSettingTypes.Uniform;
            }
            set
            {
                var options = Config.GetOptions();
                switch (value)
                {
                    case SlopeSettingTypes.Uniform:
                        options.PipeSlopeValueProvider = UniformValueProvider;
                        break;
                    case SlopeSettingTypes.Covariant:
                        options.PipeSlopeValueProvider = CovariantValueProvider;
                        break;
                }

                Restart();
            }
        }

        private double UniformSlopeValue
        {
            get
            {
                // With the default upward direction, GetSlope returns SlopeValue with its sign
                // unchanged, and the null pipe is ignored.
                return UniformValueProvider.GetSlope(null);
            }
            set
            {
                var slope = UniformValueProvider.GetSlope(null);
                // Only the magnitude is kept, so -0.02 becomes 0.02; direction is applied
                // separately through SlopeDirection.
                var newValue = Math.Abs(value);
                // An equal value returns early and skips both the notification and the restart.
                if (slope.IsEqualTo(newValue))
                {
                    return;
                }

                UniformValueProvider.SlopeValue = newValue;
                // Notifies the public text property, which is the only public form of this value.
                OnPropertyChanged("UniformSlopeValueText");
                Restart();
            }
        }

        private UniformSlopeValueProvider UniformValueProvider
        {
            get
            {
                return _uniformValueProvider ?? (_uniformValueProvider = new UniformSlopeValueProvider());
            }
        }

        internal void Refresh()
        {
            var options = Config.GetOptions();
            // Adopts the providers already held in the options, so edits made here change the
            // instances the options hold.
            var uniformSlopeValueProvider = options.PipeSlopeValueProvider as UniformSlopeValueProvider;
            if (uniformSlopeValueProvider != null)
            {
                _uniformValueProvider = uniformSlopeValueProvider;
            }

            var covariantSlopeValueProvider = options.PipeSlopeValueProvider as CovariantSlopeValueProvider;
            if (covariantSlopeValueProvider != null)
            {
                _covariantValueProvider = covariantSlopeValueProvider;
            }

            // These backing fields are set directly, so the values load without notifications or
            // restarts.
            _slopeUp = options.SlopeDirection == SlopeDirections.SlopeUp;
            _selectionCount = 0;
            _canUndo = Config.CanUndo();
            // SlopeSettingType is read after the providers are adopted, so a provider found in the
            // options is recognised; if neither type is present, the getter installs the uniform
            // one.
            _isUniformSlopeSelected = SlopeSettingType == SlopeSettingTypes.Uniform;
            _isCovariantSlopesSelected = SlopeSettingType == SlopeSettingTypes.Covariant;
            // Assigned through the property, so, unlike the fields above, this notifies the view
            // and restarts the command.
            CurrentGroupIndex = CovariantValueProvider.CurrentGroupIndex;
            // On first construction the index is still -1, so no pair starts selected.
            _hasSelectedPair = CurrentPairIndex != -1;
        }

        private void Config_CommandFinished(object sender, EventArgs e)
        {
            // Undo availability is queried again each time Config reports a finished command.
            CanUndo = Config.CanUndo();
        }

        private void Config_SelectionChanged(object sender, int e)
        {
            // The event argument is the selection count, and it picks the prompt text.
            SelectionCount = e;
        }

        private void Restart()
        {
            // Abort, the pair commands and every setting change all end here.
            Config.Restart();
        }
    }
}
