/*
 * Exposes the duct opening settings to a bound UI as observable properties and keeps no values of
 * its own: each getter reads, and each setter writes, the DuctOpeningSettings of the options
 * returned by Config.GetOptions(). Sizes appear as whole millimetres and are converted to internal
 * units on write. Each size has a string twin that parses user text and falls back to the stored
 * value on bad input. The selected opening shape decides which wall, beam and plates casing lists
 * from CommonDetailSettingModel are offered, and which stored family name each selection maps to.
 * The storing setters raise change notifications for themselves and for every dependent property,
 * then call Restart.
 */
using System;
using System.Linq;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Models;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.UI.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.ViewModels
{
    /// <summary>
    /// Change notification comes from ObservableObject through OnPropertyChanged. Every dependent
    /// property name has to be raised by hand from the setters it depends on.
    /// </summary>
    public class DuctDetailSettingViewModel : ObservableObject
    {
        /// <summary>
        /// Keeps the collaborators as given. commonDetailSettingModel supplies the candidate casing
        /// lists and the shape wrappers, and config supplies the options object and Restart.
        /// openingUIConfig may be left out, in which case null is stored.
        /// </summary>
        public DuctDetailSettingViewModel(
            CommonDetailSettingModel commonDetailSettingModel,
            IUIConfig<OpeningCommandOptions> config,
            IOpeningUIConfig openingUIConfig = null)
        {
            CommonDetailSettingModel = commonDetailSettingModel;
            Config = config;
            OpeningUIConfig = openingUIConfig;
        }

        /// <summary>
        /// The source of every candidate list and of the shape wrappers. It is get-only and set in
        /// the constructor, so all lists come from the instance passed in there.
        /// </summary>
        public CommonDetailSettingModel CommonDetailSettingModel { get; }

        /// <summary>
        /// Beam casing candidates for the current shape, with a separate array for each of
        /// Rectangle, Circle and Ellipse. For example, with the shape set to Circle this returns
        /// BeamCircleCasingSymbolModels. After the shape changes to Ellipse and its notification is
        /// raised, it returns BeamEllipseCasingSymbolModels.
        /// </summary>
        public CasingSymbolModel[] DuctBeamCasingSymbolModels
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.BeamRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.BeamCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.BeamEllipseCasingSymbolModels;
                    // The Auto shape has no casing list, so the beam selector gets null.
                    // DuctSelectedBeamCasingSymbolModel returns before searching for Auto, so it
                    // never searches this null.
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        // Any OpeningShapes value other than the four handled here throws instead
                        // of yielding a list.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// 是否自动调整风管开洞大小
        /// </summary>
        public bool DuctOpeningAutoSize
        {
            // Nothing is cached; the flag is fetched through GetOptions() on every read.
            get { return Config.GetOptions().DuctOpeningSettings.AutoSize; }
            set
            {
                Config.GetOptions().DuctOpeningSettings.AutoSize = value;
                OnPropertyChanged(nameof(DuctOpeningAutoSize));
                // The three fixed-size flags combine AutoSize with the shape, so all of them must
                // be re-read when AutoSize flips. The two Auto-shape flags read only the shape and
                // are not raised here.
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithAutoShape));
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithCircleShape));
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithOtherShapes));
                // Runs after the notifications, so bound views have been told of the new value
                // before Config.Restart is reached.
                Restart();
            }
        }

        /// <summary>
        /// 风管开洞尺寸自动计算与高宽及直径之间的偏移量
        /// </summary>
        public int DuctOpeningAutoSizeMargin
        {
            // Converts internal units to millimetres, rounded to the nearest whole millimetre.
            // A stored margin of 50.6 mm reads as 51, and writing it back stores 51.
            get { return (int)Math.Round(Config.GetOptions().DuctOpeningSettings.AutoSizeMargin.InternalToMillimeter()); }
            set
            {
                // The int from the UI is widened to double and converted, so a margin set here is
                // a whole number of millimetres held in internal units. The getter rounds it back
                // with Math.Round, which rounds halves to even by default: a stored 50.5 mm reads
                // as 50, and 51.5 mm reads as 52.
                Config.GetOptions().DuctOpeningSettings.AutoSizeMargin = ((double)value).MillimeterToInternal();
                OnPropertyChanged(nameof(DuctOpeningAutoSizeMargin));
                // The Text twin formats this value, so it is raised as well. A box bound to it
                // then shows the normalised number: typed "007" is stored as 7 and shown again as
                // "7".
                OnPropertyChanged(nameof(DuctOpeningAutoSizeMarginText));
                Restart();
            }
        }

        /// <summary>
        /// String form of the margin for a text box. Reading formats the current int. Writing
        /// parses the text and, on success, forwards it to DuctOpeningAutoSizeMargin, which
        /// converts, stores, notifies and restarts.
        /// </summary>
        public string DuctOpeningAutoSizeMarginText
        {
            get { return DuctOpeningAutoSizeMargin.ToString(); }
            set
            {
                int offset;
                // int.TryParse with its default style accepts surrounding whitespace and a leading
                // sign, so " 25 " and "-5" both parse. "2.5", an empty string, null and numbers
                // outside the int range all fail.
                if (int.TryParse(value, out offset))
                {
                    DuctOpeningAutoSizeMargin = offset;
                }
                else
                {
                    // Nothing is stored on failure. Raising the Text change asks bound views to
                    // read the getter again, which returns the last valid margin instead of the
                    // rejected text.
                    OnPropertyChanged(nameof(DuctOpeningAutoSizeMarginText));
                }
            }
        }

        /// <summary>
        /// 风管圆开洞直径
        /// </summary>
        public int DuctOpeningFixDiameter
        {
            // Diameter for fixed-size circle openings, in whole millimetres, rounded as for the
            // margin.
            get { return (int)Math.Round(Config.GetOptions().DuctOpeningSettings.FixedOpeningDiameter.InternalToMillimeter()); }
            set
            {
                // Uses the same whole-millimetre conversion as the margin. The diameter belongs to
                // the fixed-size circle case flagged by IsDuctOpeningFixedSizeWithCircleShape, but
                // this setter stores the value whatever the current shape or AutoSize.
                Config.GetOptions().DuctOpeningSettings.FixedOpeningDiameter = ((double)value).MillimeterToInternal();
                OnPropertyChanged(nameof(DuctOpeningFixDiameter));
                OnPropertyChanged(nameof(DuctOpeningFixDiameterText));
                Restart();
            }
        }

        /// <summary>
        /// Text twin of the diameter, with the same parsing and revert-on-failure steps as
        /// DuctOpeningAutoSizeMarginText. operIndex holds the parsed millimetre value.
        /// </summary>
        public string DuctOpeningFixDiameterText
        {
            get { return DuctOpeningFixDiameter.ToString(); }
            set
            {
                int operIndex;
                if (int.TryParse(value, out operIndex))
                {
                    DuctOpeningFixDiameter = operIndex;
                }
                else
                {
                    OnPropertyChanged(nameof(DuctOpeningFixDiameterText));
                }
            }
        }

        /// <summary>
        /// 风管开洞固定尺寸时的高度
        /// </summary>
        public int DuctOpeningFixHeight
        {
            // Height for fixed-size non-circle openings, in whole millimetres, rounded as for
            // the margin.
            get { return (int)Math.Round(Config.GetOptions().DuctOpeningSettings.FixedOpeningHeight.InternalToMillimeter()); }
            set
            {
                // Height and width are stored in separate fields. Setting one raises no
                // notification for the other, because neither getter reads the other's field.
                Config.GetOptions().DuctOpeningSettings.FixedOpeningHeight = ((double)value).MillimeterToInternal();
                OnPropertyChanged(nameof(DuctOpeningFixHeight));
                OnPropertyChanged(nameof(DuctOpeningFixHeightText));
                Restart();
            }
        }

        /// <summary>
        /// Text twin of the height. Parsable text such as "300" goes to DuctOpeningFixHeight, while
        /// text that fails to parse only re-raises this property.
        /// </summary>
        public string DuctOpeningFixHeightText
        {
            get { return DuctOpeningFixHeight.ToString(); }
            set
            {
                int operIndex;
                if (int.TryParse(value, out operIndex))
                {
                    DuctOpeningFixHeight = operIndex;
                }
                else
                {
                    OnPropertyChanged(nameof(DuctOpeningFixHeightText));
                }
            }
        }

        /// <summary>
        /// 风管开洞固定尺寸时的宽度
        /// </summary>
        public int DuctOpeningFixWidth
        {
            // Width for fixed-size non-circle openings, in whole millimetres, rounded as for the
            // margin.
            get { return (int)Math.Round(Config.GetOptions().DuctOpeningSettings.FixedOpeningWidth.InternalToMillimeter()); }
            set
            {
                // Width goes with height for the fixed-size case flagged by
                // IsDuctOpeningFixedSizeWithOtherShapes, which is true for any shape other than
                // Auto and Circle, such as Rectangle and Ellipse.
                Config.GetOptions().DuctOpeningSettings.FixedOpeningWidth = ((double)value).MillimeterToInternal();
                OnPropertyChanged(nameof(DuctOpeningFixWidth));
                OnPropertyChanged(nameof(DuctOpeningFixWidthText));
                Restart();
            }
        }

        /// <summary>
        /// Text twin of the width, following the same scheme as the other Text properties.
        /// </summary>
        public string DuctOpeningFixWidthText
        {
            get { return DuctOpeningFixWidth.ToString(); }
            set
            {
                int operIndex;
                if (int.TryParse(value, out operIndex))
                {
                    DuctOpeningFixWidth = operIndex;
                }
                else
                {
                    OnPropertyChanged(nameof(DuctOpeningFixWidthText));
                }
            }
        }

        /// <summary>
        /// Plates counterpart of DuctBeamCasingSymbolModels. It switches on the same shape, returns
        /// null for Auto and throws for unknown values.
        /// </summary>
        public CasingSymbolModel[] DuctPlatesCasingSymbolModels
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.PlatesRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.PlatesCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.PlatesEllipseCasingSymbolModels;
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Selected beam casing for the current shape. It is found by matching CasingFamilyName
        /// against the family name stored in the options for that shape. Each shape keeps its own
        /// stored name, so switching from Rectangle to Circle and back brings the rectangle choice
        /// back. If no candidate carries the stored name, FirstOrDefault yields null and nothing
        /// shows as selected.
        /// </summary>
        public CasingSymbolModel DuctSelectedBeamCasingSymbolModel
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return
                            DuctBeamCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return
                            DuctBeamCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return
                            DuctBeamCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamEllipseCasingSymbolFamilyName);
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Only the family name of the chosen model goes into the options field for the current
            // shape; the model object is not kept. The getter therefore finds it again by name.
            set
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().DuctOpeningSettings.BeamRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().DuctOpeningSettings.BeamCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().DuctOpeningSettings.BeamEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Auto:
                        // Auto has no per-shape field, so nothing is stored, yet the notification
                        // and Restart below still run.
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged(nameof(DuctSelectedBeamCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// Circle beam selection that ignores the current shape and always searches
        /// BeamCircleCasingSymbolModels. It uses the same BeamCircleCasingSymbolFamilyName field as
        /// DuctSelectedBeamCasingSymbolModel, so while the shape is Circle both resolve to the same
        /// model.
        /// </summary>
        public CasingSymbolModel DuctSelectedBeamCircleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.BeamCircleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamCircleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.BeamCircleCasingSymbolFamilyName = value.CasingFamilyName;
                // Named by a string literal rather than nameof, so this literal must be changed
                // along with the property name if the property is renamed.
                OnPropertyChanged("DuctSelectedBeamCircleCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Ellipse beam selection, reading and writing BeamEllipseCasingSymbolFamilyName whatever
        /// the current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedBeamEllipseCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.BeamEllipseCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamEllipseCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.BeamEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged("DuctSelectedBeamEllipseCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Rectangle beam selection, tied to BeamRectangleCasingSymbolFamilyName whatever the
        /// current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedBeamRectangleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.BeamRectangleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.BeamRectangleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.BeamRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged(nameof(DuctSelectedBeamRectangleCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// The current shape as a wrapper from CommonDetailSettingModel.OpeningShapesWrappers,
        /// found by matching its OpeningShape against the shape stored in the options. Every
        /// shape-dependent property in this class reads the shape through this getter.
        /// </summary>
        public OpeningShapesWrapper DuctSelectedOpeningShapeWrapper
        {
            get
            {
                return
                    CommonDetailSettingModel.OpeningShapesWrappers.FirstOrDefault(
                        w => w.OpeningShape == Config.GetOptions().DuctOpeningSettings.OpeningShape);
            }
            set
            {
                // Only the enum value is stored. The wrapper is looked up again on each read, so
                // the selected wrapper is the first entry in OpeningShapesWrappers that carries
                // that shape.
                Config.GetOptions().DuctOpeningSettings.OpeningShape = value.OpeningShape;
                // Every name raised here depends on the shape: the three fixed-size flags, the two
                // Auto flags, and the wall, beam and plates lists with their selections. Leaving
                // one out would keep a bound control showing the previous shape's candidates or
                // selection.
                OnPropertyChanged(nameof(DuctSelectedOpeningShapeWrapper));
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithAutoShape));
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithCircleShape));
                OnPropertyChanged(nameof(IsDuctOpeningFixedSizeWithOtherShapes));
                OnPropertyChanged(nameof(IsDuctOpeningAutoShape));
                OnPropertyChanged(nameof(IsNotDuctOpeningAutoShape));
                OnPropertyChanged(nameof(DuctWallCasingSymbolModels));
                OnPropertyChanged(nameof(DuctSelectedWallCasingSymbolModel));
                OnPropertyChanged(nameof(DuctBeamCasingSymbolModels));
                OnPropertyChanged(nameof(DuctSelectedBeamCasingSymbolModel));
                OnPropertyChanged(nameof(DuctPlatesCasingSymbolModels));
                OnPropertyChanged(nameof(DuctSelectedPlatesCasingSymbolModel));

                // Restart runs once, after all the notifications, rather than once per property.
                Restart();
            }
        }

        /// <summary>
        /// Plates selection for the current shape. It resolves by family name like the beam
        /// selection, but against PlatesRectangleCasingSymbolFamilyName,
        /// PlatesCircleCasingSymbolFamilyName or PlatesEllipseCasingSymbolFamilyName.
        /// </summary>
        public CasingSymbolModel DuctSelectedPlatesCasingSymbolModel
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return
                            DuctPlatesCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return
                            DuctPlatesCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return
                            DuctPlatesCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesEllipseCasingSymbolFamilyName);
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Writes the chosen plates family name into the field for the current shape. Auto
            // stores nothing but still notifies and restarts.
            set
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().DuctOpeningSettings.PlatesRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().DuctOpeningSettings.PlatesCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().DuctOpeningSettings.PlatesEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Auto:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged(nameof(DuctSelectedPlatesCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// Circle plates selection tied to PlatesCircleCasingSymbolFamilyName whatever the shape.
        /// It shares that field with DuctSelectedPlatesCasingSymbolModel while the shape is Circle.
        /// </summary>
        public CasingSymbolModel DuctSelectedPlatesCircleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.PlatesCircleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesCircleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.PlatesCircleCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged("DuctSelectedPlatesCircleCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Ellipse plates selection, reading and writing PlatesEllipseCasingSymbolFamilyName
        /// whatever the current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedPlatesEllipseCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.PlatesEllipseCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesEllipseCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.PlatesEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged("DuctSelectedPlatesEllipseCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Rectangle plates selection, reading and writing PlatesRectangleCasingSymbolFamilyName
        /// whatever the current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedPlatesRectangleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.PlatesRectangleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.PlatesRectangleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.PlatesRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged(nameof(DuctSelectedPlatesRectangleCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// Wall selection for the current shape. For example, with the shape set to Ellipse, this
        /// returns the first entry of WallEllipseCasingSymbolModels whose CasingFamilyName equals
        /// WallEllipseCasingSymbolFamilyName, or null if none does.
        /// </summary>
        public CasingSymbolModel DuctSelectedWallCasingSymbolModel
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return
                            DuctWallCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName
                                     == Config.GetOptions().DuctOpeningSettings.WallRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return
                            DuctWallCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName
                                     == Config.GetOptions().DuctOpeningSettings.WallCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return
                            DuctWallCasingSymbolModels.FirstOrDefault(
                                m => m.CasingFamilyName
                                     == Config.GetOptions().DuctOpeningSettings.WallEllipseCasingSymbolFamilyName);
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Uses the same shape dispatch as the getter, so the name is written to the wall field
            // of the shape in force at the moment of the set.
            set
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().DuctOpeningSettings.WallRectangleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().DuctOpeningSettings.WallCircleCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().DuctOpeningSettings.WallEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                        break;
                    case OpeningShapes.Auto:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged(nameof(DuctSelectedWallCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// Circle wall selection tied to WallCircleCasingSymbolFamilyName whatever the shape. It
        /// shares that field with DuctSelectedWallCasingSymbolModel while the shape is Circle.
        /// </summary>
        public CasingSymbolModel DuctSelectedWallCircleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.WallCircleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.WallCircleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.WallCircleCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged("DuctSelectedWallCircleCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Ellipse wall selection, reading and writing WallEllipseCasingSymbolFamilyName whatever
        /// the current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedWallEllipseCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.WallEllipseCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.WallEllipseCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.WallEllipseCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged("DuctSelectedWallEllipseCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// Rectangle wall selection, reading and writing WallRectangleCasingSymbolFamilyName
        /// whatever the current shape.
        /// </summary>
        public CasingSymbolModel DuctSelectedWallRectangleCasingSymbolModel
        {
            get
            {
                return
                    CommonDetailSettingModel.WallRectangleCasingSymbolModels.FirstOrDefault(
                        m => m.CasingFamilyName == Config.GetOptions().DuctOpeningSettings.WallRectangleCasingSymbolFamilyName);
            }
            set
            {
                Config.GetOptions().DuctOpeningSettings.WallRectangleCasingSymbolFamilyName = value.CasingFamilyName;
                OnPropertyChanged(nameof(DuctSelectedWallRectangleCasingSymbolModel));
                Restart();
            }
        }

        /// <summary>
        /// Wall casing candidates for the current shape, which is the list
        /// DuctSelectedWallCasingSymbolModel searches. It returns null for Auto.
        /// </summary>
        public CasingSymbolModel[] DuctWallCasingSymbolModels
        {
            get
            {
                switch (DuctSelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.WallRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.WallCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.WallEllipseCasingSymbolModels;
                    case OpeningShapes.Auto:
                        return null;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// True only for Auto. IsNotDuctOpeningAutoShape is its exact negation. Both are raised
        /// from the shape setter alone, since neither reads AutoSize.
        /// </summary>
        public bool IsDuctOpeningAutoShape
        {
            get { return DuctSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Auto; }
        }

        /// <summary>
        /// When AutoSize is off, exactly one of the three fixed-size flags is true: this one for
        /// Auto, the next for Circle, and the third for any other shape. When AutoSize is on, all
        /// three are false. For example, AutoSize off with Rectangle gives false, false, true.
        /// </summary>
        public bool IsDuctOpeningFixedSizeWithAutoShape
        {
            get { return !DuctOpeningAutoSize && DuctSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Auto; }
        }

        public bool IsDuctOpeningFixedSizeWithCircleShape
        {
            get { return !DuctOpeningAutoSize && DuctSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Circle; }
        }

        public bool IsDuctOpeningFixedSizeWithOtherShapes
        {
            get
            {
                return !DuctOpeningAutoSize && DuctSelectedOpeningShapeWrapper.OpeningShape != OpeningShapes.Auto
                       && DuctSelectedOpeningShapeWrapper.OpeningShape != OpeningShapes.Circle;
            }
        }

        /// <summary>
        /// Negation of IsDuctOpeningAutoShape, true for Rectangle, Circle, Ellipse and any other
        /// non-Auto shape.
        /// </summary>
        public bool IsNotDuctOpeningAutoShape
        {
            get { return !(DuctSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Auto); }
        }

        /// <summary>
        /// Options source for the whole class. Every property reaches DuctOpeningSettings through
        /// GetOptions() here rather than through a field of this class, and Restart goes through it
        /// too.
        /// </summary>
        private IUIConfig<OpeningCommandOptions> Config { get; }

        /// <summary>
        /// Filled from the optional constructor argument, so it may be null.
        /// </summary>
        private IOpeningUIConfig OpeningUIConfig { get; }

        /// <summary>
        /// Single point through which every storing setter hands off to Config.Restart, after
        /// updating the options and raising its notifications.
        /// </summary>
        private void Restart()
        {
            Config.Restart();
        }
    }
}
