/*
 * Binds the pipe-opening detail settings to the UI. Most properties read and write the
 * PipeOpeningSettings returned by Config.GetOptions() directly, converting lengths between
 * internal units and whole millimetres. Casing choices are stored as family names and looked up in
 * CommonDetailSettingModel's per-shape arrays. The stored opening shape decides which arrays and
 * which stored names apply, so changing it raises every shape-dependent property. Most setters end
 * with Restart; the margin setter, and the mode setters when they are given false, do not.
 */
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.UI.Entities;
using System;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    public class PipeDetailSettingViewModel : ObservableObject
    {
        public PipeDetailSettingViewModel(
            CommonDetailSettingModel commonDetailSettingModel,
            IUIConfig<OpeningCommandOptions> config,
            IOpeningUIConfig openingUIConfig = null)
        {
            CommonDetailSettingModel = commonDetailSettingModel;
            Config = config;
            OpeningUIConfig = openingUIConfig;
        }

        /// <summary>
        /// This class keeps no copy of any setting. Every getter and setter calls GetOptions()
        /// again and works on what it returns.
        /// </summary>
        private IUIConfig<OpeningCommandOptions> Config { get; }

        private IOpeningUIConfig OpeningUIConfig { get; }

        public CommonDetailSettingModel CommonDetailSettingModel { get; }

        /// <summary>
        /// The three mode flags act like radio buttons. A getter is true only for the stored mode.
        /// A setter writes only when given true, because choosing one option is what changes the
        /// mode. Given false, it stores nothing but still raises its notification, so the control
        /// re-reads the unchanged mode; for example, with ByDefault stored, setting this flag to
        /// false leaves its getter returning true.
        /// </summary>
        public bool IsPipeCircleOpeningAutoSizeByDefault
        {
            get => Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode == PipeCircleOpeningAutoSizeModes.ByDefault;
            set
            {
                if (value)
                {
                    Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode = PipeCircleOpeningAutoSizeModes.ByDefault;
                    Restart();
                }

                OnPropertyChanged(nameof(IsPipeCircleOpeningAutoSizeByDefault));
            }
        }

        /// <summary>
        /// Same radio-button rule as IsPipeCircleOpeningAutoSizeByDefault, for the first-class pipe
        /// size mode.
        /// </summary>
        public bool IsPipeCircleOpeningAutoSizeByFirstClassPipeSize
        {
            get => Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode == PipeCircleOpeningAutoSizeModes.ByFirstClassPipeSize;
            set
            {
                if (value)
                {
                    Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode = PipeCircleOpeningAutoSizeModes.ByFirstClassPipeSize;
                    Restart();
                }

                OnPropertyChanged(nameof(IsPipeCircleOpeningAutoSizeByFirstClassPipeSize));
            }
        }

        /// <summary>
        /// Same radio-button rule again, for the second-class pipe size mode.
        /// </summary>
        public bool IsPipeCircleOpeningAutoSizeBySecondClassPipeSize
        {
            get => Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode == PipeCircleOpeningAutoSizeModes.BySecondClassPipeSize;
            set
            {
                if (value)
                {
                    Config.GetOptions().PipeOpeningSettings.PipeCircleOpeningAutoSizeMode = PipeCircleOpeningAutoSizeModes.BySecondClassPipeSize;
                    Restart();
                }

                OnPropertyChanged(nameof(IsPipeCircleOpeningAutoSizeBySecondClassPipeSize));
            }
        }

        /// <summary>
        /// The three derived flags split AutoSize and shape into cases for the UI. With AutoSize on
        /// and a Rectangle or Ellipse shape, all three are false. They are re-raised by the
        /// PipeOpeningAutoSize and PipeSelectedOpeningShapeWrapper setters, the only setters that
        /// change their inputs.
        /// </summary>
        public bool IsPipeOpeningAutoSizeWithCircleShape => 
            PipeOpeningAutoSize && PipeSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Circle;

        public bool IsPipeOpeningFixedSizeWithCircleShape => 
            !PipeOpeningAutoSize && PipeSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Circle;

        public bool IsPipeOpeningFixedSizeWithOtherShapes => 
            !PipeOpeningAutoSize && PipeSelectedOpeningShapeWrapper.OpeningShape != OpeningShapes.Circle;

        /// <summary>
        /// Picks the beam casing array for the stored shape. Any shape other than the three listed
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public CasingSymbolModel[] PipeBeamCasingSymbolModels => PipeSelectedOpeningShapeWrapper.OpeningShape switch
        {
            OpeningShapes.Rectangle => CommonDetailSettingModel.BeamRectangleCasingSymbolModels,
            OpeningShapes.Circle => CommonDetailSettingModel.BeamCircleCasingSymbolModels,
            OpeningShapes.Ellipse => CommonDetailSettingModel.BeamEllipseCasingSymbolModels,
            _ => throw new ArgumentOutOfRangeException(),
        };

        public bool PipeOpeningAutoSize
        {
            get => Config.GetOptions().PipeOpeningSettings.AutoSize;
            set
            {
                Config.GetOptions().PipeOpeningSettings.AutoSize = value;

                OnPropertyChanged(nameof(PipeOpeningAutoSize));
                // These three derived flags read AutoSize, so they must be raised here or the UI
                // keeps showing the old size section.
                OnPropertyChanged(nameof(IsPipeOpeningFixedSizeWithCircleShape));
                OnPropertyChanged(nameof(IsPipeOpeningFixedSizeWithOtherShapes));
                OnPropertyChanged(nameof(IsPipeOpeningAutoSizeWithCircleShape));

                Restart();
            }
        }

        public int PipeOpeningAutoSizeMargin
        {
            // Reading rounds the millimetre value, so a stored 12.7 mm shows as 13. Writing
            // that back stores exactly 13 mm.
            get => (int)Math.Round(Config.GetOptions().PipeOpeningSettings.AutoSizeMargin.InternalToMillimeter());
            set
            {
                Config.GetOptions().PipeOpeningSettings.AutoSizeMargin = ((double)value).MillimeterToInternal();

                // The text property is derived from this value, so it is raised as well to keep
                // the text box in step.
                OnPropertyChanged(nameof(PipeOpeningAutoSizeMargin));
                OnPropertyChanged(nameof(PipeOpeningAutoSizeMarginText));
            }
        }

        /// <summary>
        /// Lets a text box hold the margin. Input that parses as an int goes through the numeric
        /// setter. Any other input is discarded and the notification makes the box re-read the
        /// stored value; for example, with 13 stored, typing "abc" brings back "13".
        /// </summary>
        public string PipeOpeningAutoSizeMarginText
        {
            get => PipeOpeningAutoSizeMargin.ToString();
            set
            {
                // int.TryParse with no culture uses the current culture and integer style, so "
                // 15" and "-3" parse, while "12.5" and an empty string fail.
                var result = int.TryParse(value, out var margin);
                if (result == true)
                {
                    // The numeric setter already raises this text property, so returning here
                    // avoids raising it twice.
                    PipeOpeningAutoSizeMargin = margin;
                    return;
                }

                OnPropertyChanged(nameof(PipeOpeningAutoSizeMarginText));
            }
        }

        public int PipeOpeningFixDiameter
        {
            // Math.Round uses midpoint-to-even rounding, so a stored 99.6 mm reads as 100 and an
            // exact 12.5 mm reads as 12.
            get => (int)Math.Round(Config.GetOptions().PipeOpeningSettings.FixedOpeningDiameter.InternalToMillimeter());
            set
            {
                Config.GetOptions().PipeOpeningSettings.FixedOpeningDiameter = ((double)value).MillimeterToInternal();

                OnPropertyChanged(nameof(PipeOpeningFixDiameter));
                OnPropertyChanged(nameof(PipeOpeningFixDiameterText));

                // Unlike the margin setter, this one restarts the config after the change.
                Restart();
            }
        }

        public string PipeOpeningFixDiameterText
        {
            get => PipeOpeningFixDiameter.ToString();
            set
            {
                // Same parse-or-revert rule as PipeOpeningAutoSizeMarginText: a failed parse
                // leaves the stored diameter unchanged.
                var result = int.TryParse(value, out var text);
                if (result == true)
                {
                    PipeOpeningFixDiameter = text;
                    return;
                }

                OnPropertyChanged(nameof(PipeOpeningFixDiameterText));
            }
        }

        public int PipeOpeningFixHeight
        {
            // Read with the same millimetre rounding as the diameter.
            get => (int)Math.Round(Config.GetOptions().PipeOpeningSettings.FixedOpeningHeight.InternalToMillimeter());
            set
            {
                Config.GetOptions().PipeOpeningSettings.FixedOpeningHeight = ((double)value).MillimeterToInternal();

                OnPropertyChanged(nameof(PipeOpeningFixHeight));
                OnPropertyChanged(nameof(PipeOpeningFixHeightText));

                Restart();
            }
        }

        public string PipeOpeningFixHeightText
        {
            get => PipeOpeningFixHeight.ToString();
            set
            {
                // A failed parse leaves the stored height as it was and only refreshes the box.
                var result = int.TryParse(value, out var text);
                if (result == true)
                {
                    PipeOpeningFixHeight = text;
                    return;
                }

                OnPropertyChanged(nameof(PipeOpeningFixHeightText));
            }
        }

        public int PipeOpeningFixWidth
        {
            // Read with the same millimetre rounding as the diameter.
            get => (int)Math.Round(Config.GetOptions().PipeOpeningSettings.FixedOpeningWidth.InternalToMillimeter());
            set
            {
                Config.GetOptions().PipeOpeningSettings.FixedOpeningWidth = ((double)value).MillimeterToInternal();

                OnPropertyChanged(nameof(PipeOpeningFixWidth));
                OnPropertyChanged(nameof(PipeOpeningFixWidthText));

                Restart();
            }
        }

        public string PipeOpeningFixWidthText
        {
            get => PipeOpeningFixWidth.ToString();
            set
            {
                // A failed parse leaves the stored width as it was and only refreshes the box.
                var result = int.TryParse(value, out var text);
                if (result == true)
                {
                    PipeOpeningFixWidth = text;
                    return;
                }

                OnPropertyChanged(nameof(PipeOpeningFixWidthText));
            }
        }

        /// <summary>
        /// Picks the plates casing array for the stored shape. Other shapes throw, as for the beam
        /// arrays.
        /// </summary>
        public CasingSymbolModel[] PipePlatesCasingSymbolModels => PipeSelectedOpeningShapeWrapper.OpeningShape switch
        {
            OpeningShapes.Rectangle => CommonDetailSettingModel.PlatesRectangleCasingSymbolModels,
            OpeningShapes.Circle => CommonDetailSettingModel.PlatesCircleCasingSymbolModels,
            OpeningShapes.Ellipse => CommonDetailSettingModel.PlatesEllipseCasingSymbolModels,
            _ => throw new ArgumentOutOfRangeException(),
        };

        /// <summary>
        /// Each shape keeps its own stored family name, so switching from Circle to Rectangle and
        /// back restores the earlier Circle choice. The getter returns the first model in the
        /// current shape's array whose CasingFamilyName equals that stored name, or null when none
        /// matches.
        /// </summary>
        public CasingSymbolModel PipeSelectedBeamCasingSymbolModel
        {
            get => PipeSelectedOpeningShapeWrapper.OpeningShape switch
            {
                OpeningShapes.Rectangle => PipeBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.BeamRectangleCasingSymbolFamilyName),
                OpeningShapes.Circle => PipeBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.BeamCircleCasingSymbolFamilyName),
                OpeningShapes.Ellipse => PipeBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.BeamEllipseCasingSymbolFamilyName),
                _ => throw new ArgumentOutOfRangeException(),
            };
            set
            {
                // The shape is read before writing, so the name lands in the current shape's slot.
                // The value must not be null, because its CasingFamilyName is read directly.
                switch (PipeSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().PipeOpeningSettings.BeamRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().PipeOpeningSettings.BeamCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().PipeOpeningSettings.BeamEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                OnPropertyChanged(nameof(PipeSelectedBeamCasingSymbolModel));

                Restart();
            }
        }

        /// <summary>
        /// Holds a shape-dependent rule: OpeningShapesWrappers needs a wrapper for the stored
        /// shape. Otherwise this getter returns null, and every property that reads OpeningShape
        /// from it fails.
        /// </summary>
        public OpeningShapesWrapper PipeSelectedOpeningShapeWrapper
        {
            get => CommonDetailSettingModel.OpeningShapesWrappers.FirstOrDefault(w => w.OpeningShape == Config.GetOptions().PipeOpeningSettings.OpeningShape);
            set
            {
                // Only the shape enum is stored. The getter finds the wrapper again by matching
                // that enum, so the binding gets a wrapper from OpeningShapesWrappers.
                Config.GetOptions().PipeOpeningSettings.OpeningShape = value.OpeningShape;

                OnPropertyChanged(nameof(PipeSelectedOpeningShapeWrapper));
                // The shape drives the three size flags, all three casing arrays and the three
                // selected casings, so each is raised here to make the UI re-read them for the new
                // shape.
                OnPropertyChanged(nameof(IsPipeOpeningFixedSizeWithCircleShape));
                OnPropertyChanged(nameof(IsPipeOpeningFixedSizeWithOtherShapes));
                OnPropertyChanged(nameof(IsPipeOpeningAutoSizeWithCircleShape));
                OnPropertyChanged(nameof(PipeWallCasingSymbolModels));
                OnPropertyChanged(nameof(PipeSelectedWallCasingSymbolModel));
                OnPropertyChanged(nameof(PipeBeamCasingSymbolModels));
                OnPropertyChanged(nameof(PipeSelectedBeamCasingSymbolModel));
                OnPropertyChanged(nameof(PipePlatesCasingSymbolModels));
                OnPropertyChanged(nameof(PipeSelectedPlatesCasingSymbolModel));

                Restart();
            }
        }

        public CasingSymbolModel PipeSelectedPlatesCasingSymbolModel
        {
            // Works like the beam selection, but uses the plates array and the plates family names
            // stored per shape.
            get => PipeSelectedOpeningShapeWrapper.OpeningShape switch
            {
                OpeningShapes.Rectangle => PipePlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.PlatesRectangleCasingSymbolFamilyName),
                OpeningShapes.Circle => PipePlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.PlatesCircleCasingSymbolFamilyName),
                OpeningShapes.Ellipse => PipePlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.PlatesEllipseCasingSymbolFamilyName),
                _ => throw new ArgumentOutOfRangeException(),
            };
            set
            {
                // Writes into the plates name slot for the current shape. The value must not be
                // null.
                switch (PipeSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().PipeOpeningSettings.PlatesRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().PipeOpeningSettings.PlatesCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().PipeOpeningSettings.PlatesEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                OnPropertyChanged(nameof(PipeSelectedPlatesCasingSymbolModel));

                Restart();
            }
        }

        public CasingSymbolModel PipeSelectedWallCasingSymbolModel
        {
            // Works like the beam selection, but uses the wall array and the wall family names
            // stored per shape.
            get => PipeSelectedOpeningShapeWrapper.OpeningShape switch
            {
                OpeningShapes.Rectangle => PipeWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.WallRectangleCasingSymbolFamilyName),
                OpeningShapes.Circle => PipeWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.WallCircleCasingSymbolFamilyName),
                OpeningShapes.Ellipse => PipeWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName == Config.GetOptions().PipeOpeningSettings.WallEllipseCasingSymbolFamilyName),
                _ => throw new ArgumentOutOfRangeException(),
            };
            set
            {
                // Writes into the wall name slot for the current shape. The value must not be
                // null.
                switch (PipeSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().PipeOpeningSettings.WallRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().PipeOpeningSettings.WallCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().PipeOpeningSettings.WallEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                OnPropertyChanged(nameof(PipeSelectedWallCasingSymbolModel));

                Restart();
            }
        }

        /// <summary>
        /// Picks the wall casing array for the stored shape. Other shapes throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public CasingSymbolModel[] PipeWallCasingSymbolModels => PipeSelectedOpeningShapeWrapper.OpeningShape switch
        {
            OpeningShapes.Rectangle => CommonDetailSettingModel.WallRectangleCasingSymbolModels,
            OpeningShapes.Circle => CommonDetailSettingModel.WallCircleCasingSymbolModels,
            OpeningShapes.Ellipse => CommonDetailSettingModel.WallEllipseCasingSymbolModels,
            _ => throw new ArgumentOutOfRangeException(),
        };

        /// <summary>
        /// Every setter in this class that restarts the config does so through this method.
        /// </summary>
        private void Restart()
        {
            Config.Restart();
        }
    }
}
