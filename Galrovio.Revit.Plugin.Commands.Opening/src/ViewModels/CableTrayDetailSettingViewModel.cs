/*
 * Exposes the cable tray opening settings to a data-bound dialog, reading and writing every value
 * straight through the options object returned by Config.GetOptions() instead of keeping its own
 * copy. Lengths are stored in Revit internal units and shown as whole millimetres, and each length
 * has a string twin that parses what the user types. The selected opening shape decides which
 * per-shape array of beam, plate and wall casing symbols from CommonDetailSettingModel is offered,
 * and which stored family name a selection reads and writes. Each setter changes the options,
 * raises change notifications for every property that depends on the change, and then calls
 * Config.Restart().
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

    #region 碰撞设置

    /// <summary>
    /// 桥架碰撞参数对话框视图模型
    /// </summary>
    public class CableTrayDetailSettingViewModel : ObservableObject
    {
        /// <summary>
        /// Only stores references, so every property getter reads the live options on each call; a
        /// change made elsewhere through the same config shows up the next time the binding
        /// re-reads a property.
        /// </summary>
        public CableTrayDetailSettingViewModel(CommonDetailSettingModel commonDetailSettingModel,
            IUIConfig<OpeningCommandOptions> config, IOpeningUIConfig openingUIConfig = null)
        {
            CommonDetailSettingModel = commonDetailSettingModel;
            Config = config;
            OpeningUIConfig = openingUIConfig;
        }

        /// <summary>
        /// 梁上套管符号模型
        /// </summary>
        public CasingSymbolModel[] CableTrayBeamCasingSymbolModels
        {
            get
            {
                // The current shape comes from the wrapper lookup, so this switch needs that
                // lookup to find a wrapper; a stored shape that matches no wrapper gives null and
                // the getter throws before the switch runs, while a shape outside the three cases
                // throws ArgumentOutOfRangeException.
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.BeamRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.BeamCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.BeamEllipseCasingSymbolModels;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// 桥架孔洞尺寸自动判断
        /// </summary>
        public bool CableTrayOpeningAutoSize
        {
            get { return Config.GetOptions().CableTrayOpeningSettings.AutoSize; }
            set
            {
                Config.GetOptions().CableTrayOpeningSettings.AutoSize = value;
                // The two IsCableTrayOpeningFixedSize flags are computed from AutoSize, so they
                // must be re-announced here, or panels bound to them would keep their old
                // visibility.
                OnPropertyChanged("CableTrayOpeningAutoSize");
                OnPropertyChanged("IsCableTrayOpeningFixedSizeWithCircleShape");
                OnPropertyChanged("IsCableTrayOpeningFixedSizeWithOtherShapes");
                // Restart runs last, after the option is written and the notifications are raised,
                // so it always sees the new value.
                Restart();
            }
        }

        /// <summary>
        /// 桥架孔洞尺寸冗余毫米数
        /// </summary>
        public int CableTrayOpeningAutoSizeMargin
        {
            // The value is rounded to the nearest whole millimetre. A stored margin that converts to
            // 4.9999 mm shows as 5, and typing 5 back stores exactly 5 mm, so a round trip through
            // the UI can shift the value by less than 1 mm.
            get { return (int) Math.Round(Config.GetOptions().CableTrayOpeningSettings.AutoSizeMargin.InternalToMillimeter()); }
            set
            {
                // The int is widened to double before conversion, so 50 becomes 50.0 mm and is
                // then converted to internal units; reading it back converts and rounds again and
                // gives 50.
                Config.GetOptions().CableTrayOpeningSettings.AutoSizeMargin = ((double) value).MillimeterToInternal();
                OnPropertyChanged("CableTrayOpeningAutoSizeMargin");
                // The text twin is notified as well, so a text box bound to it shows the value
                // again in its whole-millimetre form.
                OnPropertyChanged("CableTrayOpeningAutoSizeMarginText");
                Restart();
            }
        }

        /// <summary>
        /// 桥架孔洞尺寸冗余毫米数的字符串
        /// </summary>
        public string CableTrayOpeningAutoSizeMarginText
        {
            get { return CableTrayOpeningAutoSizeMargin.ToString(); }
            set
            {
                int intValue;
                // int.TryParse with default settings accepts an optional sign and surrounding
                // spaces; it rejects empty text, decimals such as "12.5", letters, and numbers
                // outside the Int32 range. "-5" parses and is stored as a negative margin.
                if (int.TryParse(value, out intValue))
                {
                    CableTrayOpeningAutoSizeMargin = intValue;
                }
                else
                {
                    // On failure nothing is written and Restart is not called; raising the change
                    // makes the binding re-read the getter, so the box reverts to the last stored
                    // value.
                    OnPropertyChanged("CableTrayOpeningAutoSizeMarginText");
                }
            }
        }

        /// <summary>
        /// 桥架圆孔直径毫米值
        /// </summary>
        public int CableTrayOpeningFixDiameter
        {
            // Rounded to whole millimetres in the same way as the margin.
            get { return (int) Math.Round(Config.GetOptions().CableTrayOpeningSettings.FixedOpeningDiameter.InternalToMillimeter()); }
            set
            {
                // Diameter applies to circular fixed-size openings, while height and width below
                // apply to the other shapes. All three are stored in the options whatever shape is
                // selected.
                Config.GetOptions().CableTrayOpeningSettings.FixedOpeningDiameter = ((double) value).MillimeterToInternal();
                OnPropertyChanged("CableTrayOpeningFixDiameter");
                OnPropertyChanged("CableTrayOpeningFixDiameterText");
                Restart();
            }
        }

        /// <summary>
        /// 桥架圆孔直径毫米值的字符串
        /// </summary>
        public string CableTrayOpeningFixDiameterText
        {
            get { return CableTrayOpeningFixDiameter.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    // Going through the int property means a valid entry gets the same conversion,
                    // notifications and Restart as a direct numeric edit.
                    CableTrayOpeningFixDiameter = intValue;
                }
                else
                {
                    OnPropertyChanged("CableTrayOpeningFixDiameterText");
                }
            }
        }

        /// <summary>
        /// 桥架矩形孔洞高度毫米值
        /// </summary>
        public int CableTrayOpeningFixHeight
        {
            // Math.Round uses banker's rounding by default, so an exact half goes to the even
            // neighbour: 12.5 mm shows as 12 and 13.5 mm shows as 14.
            get { return (int) Math.Round(Config.GetOptions().CableTrayOpeningSettings.FixedOpeningHeight.InternalToMillimeter()); }
            set
            {
                Config.GetOptions().CableTrayOpeningSettings.FixedOpeningHeight = ((double) value).MillimeterToInternal();
                OnPropertyChanged("CableTrayOpeningFixHeight");
                OnPropertyChanged("CableTrayOpeningFixHeightText");
                Restart();
            }
        }

        /// <summary>
        /// 桥架矩形孔洞高度毫米值的字符串
        /// </summary>
        public string CableTrayOpeningFixHeightText
        {
            get { return CableTrayOpeningFixHeight.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    CableTrayOpeningFixHeight = intValue;
                }
                else
                {
                    // Same fallback as the other text setters: a bad entry leaves the height
                    // unchanged and only refreshes the displayed text.
                    OnPropertyChanged("CableTrayOpeningFixHeightText");
                }
            }
        }

        /// <summary>
        /// 桥架矩形孔洞宽度毫米值
        /// </summary>
        public int CableTrayOpeningFixWidth
        {
            get { return (int) Math.Round(Config.GetOptions().CableTrayOpeningSettings.FixedOpeningWidth.InternalToMillimeter()); }
            set
            {
                // Width and height are stored independently, so a rectangular opening such as 300
                // wide by 200 high keeps both values when either one is edited.
                Config.GetOptions().CableTrayOpeningSettings.FixedOpeningWidth = ((double) value).MillimeterToInternal();
                OnPropertyChanged("CableTrayOpeningFixWidth");
                OnPropertyChanged("CableTrayOpeningFixWidthText");
                Restart();
            }
        }

        /// <summary>
        /// 桥架矩形孔洞宽度毫米值的字符串
        /// </summary>
        public string CableTrayOpeningFixWidthText
        {
            get { return CableTrayOpeningFixWidth.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    CableTrayOpeningFixWidth = intValue;
                }
                else
                {
                    OnPropertyChanged("CableTrayOpeningFixWidthText");
                }
            }
        }

        /// <summary>
        /// 板上套管符号模型
        /// </summary>
        public CasingSymbolModel[] CableTrayPlatesCasingSymbolModels
        {
            get
            {
                // Same shape switch as the beam array; which array is returned decides both the
                // plate list the user sees and the set searched by the plate selection getter.
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.PlatesRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.PlatesCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.PlatesEllipseCasingSymbolModels;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// 梁上套管符号模型
        /// </summary>
        public CasingSymbolModel CableTraySelectedBeamCasingSymbolModel
        {
            get
            {
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        // The stored family name for the current shape is matched by exact string
                        // equality; if no model in the array has that name, for example when the
                        // stored name is absent from the current family list, the getter returns
                        // null and nothing is selected.
                        return CableTrayBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .BeamRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return CableTrayBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .BeamCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return CableTrayBeamCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .BeamEllipseCasingSymbolFamilyName);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // Only the family name for the current shape is written, so each shape keeps its
                // own beam selection: picking a family while Circle is active leaves the rectangle
                // and ellipse names as they were. A null value throws when CasingFamilyName is
                // read.
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().CableTrayOpeningSettings.BeamRectangleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().CableTrayOpeningSettings.BeamCircleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().CableTrayOpeningSettings.BeamEllipseCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged("CableTraySelectedBeamCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// 当前选择的桥架孔洞尺寸类型
        /// </summary>  
        public OpeningShapesWrapper CableTraySelectedOpeningShapeWrapper
        {
            get
            {
                // Looks up the wrapper whose enum matches the stored shape in
                // OpeningShapesWrappers; returns null when none matches, which the shape-dependent
                // getters in this class then dereference.
                return CommonDetailSettingModel.OpeningShapesWrappers.FirstOrDefault(
                    w => w.OpeningShape == Config.GetOptions().CableTrayOpeningSettings.OpeningShape);
            }
            set
            {
                // Only the enum is stored, not the wrapper, so the getter always returns the
                // instance held in the shared model's list.
                Config.GetOptions().CableTrayOpeningSettings.OpeningShape = value.OpeningShape;
                OnPropertyChanged("CableTraySelectedOpeningShapeWrapper");
                OnPropertyChanged("IsCableTrayOpeningFixedSizeWithCircleShape");
                OnPropertyChanged("IsCableTrayOpeningFixedSizeWithOtherShapes");
                // Every casing list and selection depends on the shape, so all six are
                // re-announced: each list swaps its items, and each selection is looked up again
                // using the new shape's own stored family name.
                OnPropertyChanged("CableTrayWallCasingSymbolModels");
                OnPropertyChanged("CableTraySelectedWallCasingSymbolModel");
                OnPropertyChanged("CableTrayBeamCasingSymbolModels");
                OnPropertyChanged("CableTraySelectedBeamCasingSymbolModel");
                OnPropertyChanged("CableTrayPlatesCasingSymbolModels");
                OnPropertyChanged("CableTraySelectedPlatesCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// 板上套管符号模型
        /// </summary>
        public CasingSymbolModel CableTraySelectedPlatesCasingSymbolModel
        {
            get
            {
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        // The lookup runs over the array for the current shape, so a plate name
                        // stored for Rectangle is searched only among the rectangular plate
                        // symbols.
                        return CableTrayPlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                     Config.GetOptions()
                                                                                         .CableTrayOpeningSettings
                                                                                         .PlatesRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return CableTrayPlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                     Config.GetOptions()
                                                                                         .CableTrayOpeningSettings
                                                                                         .PlatesCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return CableTrayPlatesCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                     Config.GetOptions()
                                                                                         .CableTrayOpeningSettings
                                                                                         .PlatesEllipseCasingSymbolFamilyName);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // As with the beam setter, the write goes only to the family name slot for the
                // current shape; the other two shapes' plate selections are untouched.
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().CableTrayOpeningSettings.PlatesRectangleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().CableTrayOpeningSettings.PlatesCircleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().CableTrayOpeningSettings.PlatesEllipseCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged("CableTraySelectedPlatesCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// 墙上套管符号模型
        /// </summary>
        public CasingSymbolModel CableTraySelectedWallCasingSymbolModel
        {
            get
            {
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        // Wall selection uses the same per-shape lookup; a null result leaves the
                        // wall list with no item selected.
                        return CableTrayWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .WallRectangleCasingSymbolFamilyName);
                    case OpeningShapes.Circle:
                        return CableTrayWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .WallCircleCasingSymbolFamilyName);
                    case OpeningShapes.Ellipse:
                        return CableTrayWallCasingSymbolModels.FirstOrDefault(m => m.CasingFamilyName ==
                                                                                   Config.GetOptions()
                                                                                       .CableTrayOpeningSettings
                                                                                       .WallEllipseCasingSymbolFamilyName);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            set
            {
                // Writes the wall family name for the current shape only, then notifies and
                // restarts in the same order as the other setters.
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        Config.GetOptions().CableTrayOpeningSettings.WallRectangleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Circle:
                        Config.GetOptions().CableTrayOpeningSettings.WallCircleCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    case OpeningShapes.Ellipse:
                        Config.GetOptions().CableTrayOpeningSettings.WallEllipseCasingSymbolFamilyName =
                            value.CasingFamilyName;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                OnPropertyChanged("CableTraySelectedWallCasingSymbolModel");
                Restart();
            }
        }

        /// <summary>
        /// 墙上套管符号模型
        /// </summary>
        public CasingSymbolModel[] CableTrayWallCasingSymbolModels
        {
            get
            {
                switch (CableTraySelectedOpeningShapeWrapper.OpeningShape)
                {
                    case OpeningShapes.Rectangle:
                        return CommonDetailSettingModel.WallRectangleCasingSymbolModels;
                    case OpeningShapes.Circle:
                        return CommonDetailSettingModel.WallCircleCasingSymbolModels;
                    case OpeningShapes.Ellipse:
                        return CommonDetailSettingModel.WallEllipseCasingSymbolModels;
                    default:
                        // Unlike the beam and plate arrays, an unknown shape here returns null
                        // instead of throwing, so a list bound to it is left empty.
                        return null;
                }
            }
        }

        /// <summary>
        /// 公共管线碰撞设置模型
        /// </summary>
        public CommonDetailSettingModel CommonDetailSettingModel { get; private set; }

        /// <summary>
        /// 桥架孔洞是否为固定尺寸的圆形孔洞
        /// </summary>
        public bool IsCableTrayOpeningFixedSizeWithCircleShape
        {
            get
            {
                // True only when automatic sizing is off and the shape is Circle, which is when
                // the diameter field applies. With AutoSize false and Circle selected this flag is
                // true and the other one is false; with AutoSize on, both are false.
                return !CableTrayOpeningAutoSize &&
                       CableTraySelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Circle;
            }
        }


        /// <summary>
        /// 桥架孔洞是否为固定尺寸的非圆形孔洞
        /// </summary>
        public bool IsCableTrayOpeningFixedSizeWithOtherShapes
        {
            get
            {
                // The complement of the circle flag when automatic sizing is off, so at most one
                // of the two flags is true at any time and the height and width fields apply.
                return !CableTrayOpeningAutoSize &&
                       CableTraySelectedOpeningShapeWrapper.OpeningShape != OpeningShapes.Circle;
            }
        }

        /// <summary>
        /// 插件相关配置
        /// </summary>
        private IUIConfig<OpeningCommandOptions> Config { get; set; }

        /// <summary>
        /// 插件开孔UI配置
        /// </summary>
        private IOpeningUIConfig OpeningUIConfig { get; set; }

        /// <summary>
        /// The single point through which every setter hands control back to the config after
        /// changing the options.
        /// </summary>
        private void Restart()
        {
            Config.Restart();
        }
    }

    /// <summary>
    /// Read-only adapter that shows one casing symbol by its family name and thumbnail; it raises
    /// no notifications because its model is fixed at construction, and a null model throws when
    /// either property is read.
    /// </summary>
    internal class CasingSymbolViewModel : ObservableObject
    {
        public CasingSymbolViewModel(CasingSymbolModel casingSymbolModel)
        {
            CasingSymbolModel = casingSymbolModel;
        }

        private CasingSymbolModel CasingSymbolModel { get; set; }

        public string Label
        {
            get { return CasingSymbolModel.CasingFamilyName; }
        }

        public System.Windows.Media.ImageSource Thumbnail
        {
            get { return CasingSymbolModel.Thumbnail; }
        }
    }

    #endregion
}
