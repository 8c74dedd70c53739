/*
 * Backs the rolling tool's window by mirroring the rolling options held by the config and turning
 * radio-button and text-box input into option values. It also shows step-by-step tips as points
 * are picked. Changes to angle, offset or rolling type are written into Config.GetOptions() and
 * followed by Config.Restart(), so the pick sequence starts again with the new settings. The
 * config's SelectionChanged event drives SelectionCount, which picks the tip texts and enables
 * abort, while CommandFinished refreshes CanUndo. Refresh derives the UI fields from the options
 * once at construction.
 */
using System.Windows.Input;
using Braletor.Galrovio.Revit.Plugin.Commands.Commands;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.Plugin.ViewModels;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.UI.Commands;
using SystemMath = System.Math;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class MEPCurveRollingViewModel : GalrovioRevitCommandViewModel<MEPCurveRollingOptions>
    {
        private ICommand _abortCommand;
        private bool _canAbort;
        private bool _canUndo;
        private double _customAngle;
        private bool _isBilateralRolling;
        private bool _isRollingUp;
        private bool _isUnilateralRolling;
        private double _rollingOffsetAbs;
        private bool _selectAngle30;
        private bool _selectAngle45;
        private bool _selectAngle60;
        private bool _selectCustomAngle;
        private int _selectionCount;
        private bool _showDevPanel;
        private string _tipsPart1;
        private string _tipsPart2;
        private string _tipsPart3;
        private ICommand _undoCommand;

        /// <summary>
        /// Each tip array holds three parts shown as TipsPart1 to TipsPart3; the arrays differ by
        /// rolling type and by the number of points picked so far (zero, one or two).
        /// </summary>
        private readonly string[] _oneSelectionTipsForBiRolling = {"操作：请", "点选", "第二个弯翻点"};
        private readonly string[] _oneSelectionTipsForUniRolling = {"操作：请", "点选", "方向点"};
        private readonly string[] _twoSelectionTipsForBiRolling = {"正在进行弯翻...", "", ""};
        private readonly string[] _twoSelectionTipsForUniRolling = {"正在进行弯翻...", "", ""};
        private readonly string[] _zeroSelectionTipsForBiRolling = {"操作：请", "点选", "第一个弯翻点"};
        private readonly string[] _zeroSelectionTipsForUniRolling = {"操作：请", "点选", "弯翻点"};


        public MEPCurveRollingViewModel(IUIConfig<MEPCurveRollingOptions> config) : base(config)
        {
            config.SelectionChanged += Config_SelectionChanged;
            config.CommandFinished += Config_CommandFinished;

            // Refresh runs after the handlers are attached and writes backing fields directly, so
            // building the view model neither restarts the config nor raises change notifications.
            Refresh();
        }

        /// <summary>
        /// Created on first access; aborting just hands over to Restart, which calls
        /// Config.Restart.
        /// </summary>
        public ICommand AbortCommand
            => _abortCommand ?? (_abortCommand = new DelegateCommand(parameter => { Restart(); }));

        public bool CanAbort
        {
            get { return _canAbort; }
            set
            {
                _canAbort = value;
                OnPropertyChanged(nameof(CanAbort));
            }
        }

        public bool CanReconnect
        {
            // Reads and writes the options object directly; unlike angle, offset and type,
            // changing it does not restart the config.
            get { return Config.GetOptions().Reconnect; }
            set
            {
                Config.GetOptions().Reconnect = value;
                OnPropertyChanged(nameof(CanReconnect));
            }
        }

        public bool CanUndo
        {
            get { return _canUndo; }
            set
            {
                _canUndo = value;
                OnPropertyChanged(nameof(CanUndo));
            }
        }

        public double CustomAngle
        {
            get { return _customAngle; }
            set
            {
                _customAngle = value;
                OnPropertyChanged(nameof(CustomAngle));

                // The typed angle only reaches the options while the custom option is selected;
                // otherwise it is kept until SelectCustomAngle is set.
                if (SelectCustomAngle)
                {
                    RollingAngle = _customAngle;
                }
            }
        }

        public string CustomAngleText
        {
            get { return CustomAngle.ToString(System.Globalization.CultureInfo.InvariantCulture); }
            set
            {
                double number;
                // Invariant culture is tried first, then the current culture, so "22.5" is
                // accepted everywhere and a comma decimal also works where the current culture
                // uses one.
                if (double.TryParse(value, System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out number)
                    || double.TryParse(value, out number))
                {
                    CustomAngle = number;
                }
                else
                {
                    // 刷新界面，将不合法的值覆盖掉
                    OnPropertyChanged(nameof(CustomAngleText));
                }
            }
        }

        public bool IsBilateralRolling
        {
            get { return _isBilateralRolling; }
            set
            {
                _isBilateralRolling = value;
                OnPropertyChanged(nameof(IsBilateralRolling));

                // Only the true transition changes the type; a radio flag going false leaves it
                // alone, so the flag being checked decides.
                if (_isBilateralRolling)
                {
                    RollingType = RollingBaseType.Bilateral;
                }
            }
        }

        public bool IsRollingUp
        {
            get { return _isRollingUp; }
            set
            {
                // Returning on an unchanged value avoids rewriting the offset and restarting when
                // the binding reassigns the same state.
                if (_isRollingUp == value)
                    return;
                _isRollingUp = value;

                OnPropertyChanged(nameof(IsRollingUp));

                // The direction is stored as the offset's sign: with RollingOffsetAbs 300, up
                // gives 300 and down gives -300.
                if (_isRollingUp)
                {
                    RollingOffset = RollingOffsetAbs;
                }
                else
                {
                    RollingOffset = -RollingOffsetAbs;
                }
            }
        }

        public bool IsUnilateralRolling
        {
            get { return _isUnilateralRolling; }
            set
            {
                _isUnilateralRolling = value;
                OnPropertyChanged(nameof(IsUnilateralRolling));

                if (_isUnilateralRolling)
                {
                    RollingType = RollingBaseType.Unilateral;
                }
            }
        }

        /// <summary>
        /// Stored in degrees in the options; setting it restarts the config but raises no change
        /// notification of its own.
        /// </summary>
        public double RollingAngle
        {
            get { return Config.GetOptions().RollingAngleDeg; }
            set
            {
                Config.GetOptions().RollingAngleDeg = value;
                Restart();
            }
        }

        /// <summary>
        /// Signed offset in the options, positive for up; setting it restarts the config.
        /// </summary>
        public double RollingOffset
        {
            get { return Config.GetOptions().OffsetMm; }
            set
            {
                Config.GetOptions().OffsetMm = value;
                Restart();
            }
        }

        public double RollingOffsetAbs
        {
            get { return _rollingOffsetAbs; }
            set
            {
                // Only the magnitude is kept here, e.g. -150 becomes 150; the sign comes from
                // IsRollingUp when the offset is rebuilt two lines below.
                _rollingOffsetAbs = SystemMath.Abs(value);
                OnPropertyChanged(nameof(RollingOffsetText));
                RollingOffset = (IsRollingUp ? 1 : -1) * RollingOffsetAbs;
            }
        }

        public string RollingOffsetText
        {
            get { return RollingOffsetAbs.ToString(System.Globalization.CultureInfo.InvariantCulture); }
            set
            {
                double number;
                // A value that IsEqualTo treats as zero is rejected like unparsable text, so the
                // offset can't become zero through this box. A negative entry such as "-200" is
                // stored as 200 and takes its sign from the direction.
                if ((double.TryParse(value, System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture, out number)
                    || double.TryParse(value, out number)) && !number.IsEqualTo(0))
                {
                    RollingOffsetAbs = SystemMath.Abs(number);
                }
                else
                {
                    // 刷新界面，将不合法的值覆盖掉
                    OnPropertyChanged(nameof(RollingOffsetText));
                }
            }
        }

        /// <summary>
        /// Set by the unilateral and bilateral radio flags; changing it restarts the config.
        /// </summary>
        public RollingBaseType RollingType
        {
            get { return Config.GetOptions().RollingType; }
            set
            {
                Config.GetOptions().RollingType = value;
                Restart();
            }
        }

        public bool SelectAngle30
        {
            get { return _selectAngle30; }
            set
            {
                _selectAngle30 = value;
                OnPropertyChanged(nameof(SelectAngle30));

                // Presets write a fixed angle in degrees when checked; unchecking does nothing,
                // leaving the angle to whichever option is checked next.
                if (_selectAngle30)
                {
                    RollingAngle = 30;
                }
            }
        }

        public bool SelectAngle45
        {
            get { return _selectAngle45; }
            set
            {
                _selectAngle45 = value;
                OnPropertyChanged(nameof(SelectAngle45));

                if (_selectAngle45)
                {
                    RollingAngle = 45;
                }
            }
        }

        public bool SelectAngle60
        {
            get { return _selectAngle60; }
            set
            {
                _selectAngle60 = value;
                OnPropertyChanged(nameof(SelectAngle60));

                if (_selectAngle60)
                {
                    RollingAngle = 60;
                }
            }
        }

        public bool SelectCustomAngle
        {
            get { return _selectCustomAngle; }
            set
            {
                _selectCustomAngle = value;
                OnPropertyChanged(nameof(SelectCustomAngle));

                if (_selectCustomAngle)
                {
                    // Switching to custom reapplies the last typed angle, e.g. 90 set by Refresh
                    // when a preset was active.
                    RollingAngle = CustomAngle;
                }
            }
        }

        public int SelectionCount
        {
            get { return _selectionCount; }
            set
            {
                _selectionCount = value;

                // Tips are chosen by the number of picked points and the rolling type: Unilateral
                // uses the uni arrays and any other type the bi arrays. Counts other than 0, 1 or
                // 2 leave the tips unchanged.
                switch (_selectionCount)
                {
                    case 0:
                        TipsPart1 = RollingType == RollingBaseType.Unilateral
                            ? _zeroSelectionTipsForUniRolling[0]
                            : _zeroSelectionTipsForBiRolling[0];
                        TipsPart2 = RollingType == RollingBaseType.Unilateral
                            ? _zeroSelectionTipsForUniRolling[1]
                            : _zeroSelectionTipsForBiRolling[1];
                        TipsPart3 = RollingType == RollingBaseType.Unilateral
                            ? _zeroSelectionTipsForUniRolling[2]
                            : _zeroSelectionTipsForBiRolling[2];
                        break;
                    case 1:
                        TipsPart1 = RollingType == RollingBaseType.Unilateral
                            ? _oneSelectionTipsForUniRolling[0]
                            : _oneSelectionTipsForBiRolling[0];
                        TipsPart2 = RollingType == RollingBaseType.Unilateral
                            ? _oneSelectionTipsForUniRolling[1]
                            : _oneSelectionTipsForBiRolling[1];
                        TipsPart3 = RollingType == RollingBaseType.Unilateral
                            ? _oneSelectionTipsForUniRolling[2]
                            : _oneSelectionTipsForBiRolling[2];
                        break;
                    case 2:
                        TipsPart1 = RollingType == RollingBaseType.Unilateral
                            ? _twoSelectionTipsForUniRolling[0]
                            : _twoSelectionTipsForBiRolling[0];
                        TipsPart2 = RollingType == RollingBaseType.Unilateral
                            ? _twoSelectionTipsForUniRolling[1]
                            : _twoSelectionTipsForBiRolling[1];
                        TipsPart3 = RollingType == RollingBaseType.Unilateral
                            ? _twoSelectionTipsForUniRolling[2]
                            : _twoSelectionTipsForBiRolling[2];
                        break;
                }

                // Abort is enabled once at least one point has been picked.
                CanAbort = _selectionCount > 0;

                OnPropertyChanged(nameof(SelectionCount));
            }
        }

        public bool ShowDevPanel
        {
            get { return _showDevPanel; }
            set
            {
                _showDevPanel = value;
                OnPropertyChanged(nameof(ShowDevPanel));
            }
        }

        public string TipsPart1
        {
            get { return _tipsPart1; }
            set
            {
                _tipsPart1 = value;
                OnPropertyChanged(nameof(TipsPart1));
            }
        }

        public string TipsPart2
        {
            get { return _tipsPart2; }
            set
            {
                _tipsPart2 = value;
                OnPropertyChanged(nameof(TipsPart2));
            }
        }

        public string TipsPart3
        {
            get { return _tipsPart3; }
            set
            {
                _tipsPart3 = value;
                OnPropertyChanged(nameof(TipsPart3));
            }
        }

        /// <summary>
        /// Created on first access; whether undo is available is tracked separately through
        /// CanUndo, which is updated when a command finishes.
        /// </summary>
        public ICommand UndoCommand
            => _undoCommand ?? (_undoCommand = new DelegateCommand(parameter => { Config.Undo(); }));

        /// <summary>
        /// Rebuilds the UI state from the options by writing fields rather than properties, so no
        /// setter runs Restart and no PropertyChanged is raised.
        /// </summary>
        internal void Refresh()
        {
            _isUnilateralRolling = RollingType == RollingBaseType.Unilateral;
            _isBilateralRolling = RollingType == RollingBaseType.Bilateral;

            _rollingOffsetAbs = SystemMath.Abs(RollingOffset);
            // A zero offset counts as rolling up.
            _isRollingUp = RollingOffset >= 0;

            _selectAngle30 = RollingAngle.IsEqualTo(30);
            _selectAngle45 = RollingAngle.IsEqualTo(45);
            _selectAngle60 = RollingAngle.IsEqualTo(60);

            // An angle matching none of 30, 45 or 60 is shown as custom, e.g. 22.5 selects custom
            // with 22.5. A preset angle leaves custom unselected with 90 as its value.
            if (!_selectAngle30 && !_selectAngle45 && !_selectAngle60)
            {
                _customAngle = RollingAngle;
                _selectCustomAngle = true;
            }
            else
            {
                _customAngle = 90;
                _selectCustomAngle = false;
            }

            _selectionCount = 0;

            // Undo availability is read from the config at refresh time.
            _canUndo = Config.CanUndo();
        }

        private void Config_CommandFinished(object sender, System.EventArgs e)
        {
            CanUndo = Config.CanUndo();
        }

        /// <summary>
        /// The event argument is the number of points picked so far.
        /// </summary>
        private void Config_SelectionChanged(object sender, int e)
        {
            SelectionCount = e;
        }

        private void Restart()
        {
            Config.Restart();
        }
    }
}
