/*
 * Exposes the settings for openings around clustered small pipes to a data-bound dialog, in the
 * same way as the cable tray view model: each property reads and writes the options from
 * Config.GetOptions() directly, lengths are stored in Revit internal units, shown as rounded whole
 * millimetres, and have parsing string twins. The shape wrapper is resolved from
 * OpeningShapesWrappersWithoutAuto, and no casing symbol lists depend on it, so changing the shape
 * re-announces only the two fixed-size flags. Each setter writes the option, notifies the
 * dependent properties and then calls Config.Restart().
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

    public class ClusterDetailSettingViewModel : ObservableObject
    {
        /// <summary>
        /// Holds references only; the options are read fresh on every property access. The optional
        /// openingUIConfig is stored as given, even when it is null.
        /// </summary>
        public ClusterDetailSettingViewModel(CommonDetailSettingModel commonDetailSettingModel,
            IUIConfig<OpeningCommandOptions> config, IOpeningUIConfig openingUIConfig = null)
        {
            CommonDetailSettingModel = commonDetailSettingModel;
            Config = config;
            OpeningUIConfig = openingUIConfig;
        }

        /// <summary>
        /// 小管聚簇孔洞尺寸自动判断
        /// </summary>
        public bool ClusterOpeningAutoSize
        {
            get { return Config.GetOptions().ClusterOpeningSettings.AutoSize; }
            set
            {
                // Writing AutoSize changes both fixed-size flags, so they are notified together
                // with the property itself before the restart.
                Config.GetOptions().ClusterOpeningSettings.AutoSize = value;
                OnPropertyChanged("ClusterOpeningAutoSize");
                OnPropertyChanged("IsClusterOpeningFixedSizeWithCircleShape");
                OnPropertyChanged("IsClusterOpeningFixedSizeWithOtherShapes");
                Restart();
            }
        }

        /// <summary>
        /// 小管聚簇孔洞尺寸冗余毫米数
        /// </summary>
        public int ClusterOpeningAutoSizeMargin
        {
            // Rounded to the nearest whole millimetre: a stored margin that converts to 9.9999 mm
            // shows as 10.
            get { return (int) Math.Round(Config.GetOptions().ClusterOpeningSettings.AutoSizeMargin.InternalToMillimeter()); }
            set
            {
                // The int input is widened to double and converted to internal units, so typing 10
                // stores 10 mm and the getter then rounds it back to 10.
                Config.GetOptions().ClusterOpeningSettings.AutoSizeMargin = ((double) value).MillimeterToInternal();
                OnPropertyChanged("ClusterOpeningAutoSizeMargin");
                OnPropertyChanged("ClusterOpeningAutoSizeMarginText");
                Restart();
            }
        }

        /// <summary>
        /// 小管聚簇孔洞尺寸冗余毫米数的字符串
        /// </summary>
        public string ClusterOpeningAutoSizeMarginText
        {
            get { return ClusterOpeningAutoSizeMargin.ToString(); }
            set
            {
                int intValue;
                // Text that is empty, fractional such as "7.5", non-numeric or outside the Int32
                // range fails to parse; signed values such as "-3" parse and are stored.
                if (int.TryParse(value, out intValue))
                {
                    ClusterOpeningAutoSizeMargin = intValue;
                }
                else
                {
                    // A failed parse writes nothing and does not restart; the notification only
                    // makes the box show the stored value again.
                    OnPropertyChanged("ClusterOpeningAutoSizeMarginText");
                }
            }
        }

        /// <summary>
        /// 小管聚簇圆孔直径毫米值
        /// </summary>
        public int ClusterOpeningFixDiameter
        {
            get { return (int) Math.Round(Config.GetOptions().ClusterOpeningSettings.FixedOpeningDiameter.InternalToMillimeter()); }
            set
            {
                // The diameter is stored whatever shape is selected, and the
                // IsClusterOpeningFixedSize flags control when it is shown.
                Config.GetOptions().ClusterOpeningSettings.FixedOpeningDiameter = ((double) value).MillimeterToInternal();
                OnPropertyChanged("ClusterOpeningFixDiameter");
                OnPropertyChanged("ClusterOpeningFixDiameterText");
                Restart();
            }
        }

        /// <summary>
        /// 小管聚簇圆孔直径毫米值的字符串
        /// </summary>
        public string ClusterOpeningFixDiameterText
        {
            get { return ClusterOpeningFixDiameter.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    ClusterOpeningFixDiameter = intValue;
                }
                else
                {
                    OnPropertyChanged("ClusterOpeningFixDiameterText");
                }
            }
        }

        /// <summary>
        /// 小管聚簇矩形孔洞高度毫米值
        /// </summary>
        public int ClusterOpeningFixHeight
        {
            // Math.Round rounds an exact half to the even neighbour, so 20.5 mm shows as 20 and
            // 21.5 mm shows as 22.
            get { return (int) Math.Round(Config.GetOptions().ClusterOpeningSettings.FixedOpeningHeight.InternalToMillimeter()); }
            set
            {
                Config.GetOptions().ClusterOpeningSettings.FixedOpeningHeight = ((double) value).MillimeterToInternal();
                OnPropertyChanged("ClusterOpeningFixHeight");
                OnPropertyChanged("ClusterOpeningFixHeightText");
                Restart();
            }
        }

        /// <summary>
        /// 小管聚簇矩形孔洞高度毫米值的字符串
        /// </summary>
        public string ClusterOpeningFixHeightText
        {
            get { return ClusterOpeningFixHeight.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    ClusterOpeningFixHeight = intValue;
                }
                else
                {
                    OnPropertyChanged("ClusterOpeningFixHeightText");
                }
            }
        }

        /// <summary>
        /// 小管聚簇矩形孔洞宽度毫米值
        /// </summary>
        public int ClusterOpeningFixWidth
        {
            get { return (int) Math.Round(Config.GetOptions().ClusterOpeningSettings.FixedOpeningWidth.InternalToMillimeter()); }
            set
            {
                // Width is stored apart from height, so editing one never changes the other.
                Config.GetOptions().ClusterOpeningSettings.FixedOpeningWidth = ((double) value).MillimeterToInternal();
                OnPropertyChanged("ClusterOpeningFixWidth");
                OnPropertyChanged("ClusterOpeningFixWidthText");
                Restart();
            }
        }

        /// <summary>
        /// 小管聚簇矩形孔洞宽度毫米值的字符串
        /// </summary>
        public string ClusterOpeningFixWidthText
        {
            get { return ClusterOpeningFixWidth.ToString(); }
            set
            {
                int intValue;
                if (int.TryParse(value, out intValue))
                {
                    ClusterOpeningFixWidth = intValue;
                }
                else
                {
                    OnPropertyChanged("ClusterOpeningFixWidthText");
                }
            }
        }

        /// <summary>
        /// 当前选择的聚簇孔洞尺寸类型
        /// </summary>  
        public OpeningShapesWrapper ClusterSelectedOpeningShapeWrapper
        {
            get
            {
                // Matching is by the stored enum; if the stored shape is not in this list, the
                // getter returns null and both fixed-size flags then throw when read.
                return CommonDetailSettingModel.OpeningShapesWrappersWithoutAuto.FirstOrDefault(
                    w => w.OpeningShape == Config.GetOptions().ClusterOpeningSettings.OpeningShape);
            }
            set
            {
                // Only the two flags depend on the shape in this class, so no list refreshes are
                // needed, unlike the cable tray shape setter.
                Config.GetOptions().ClusterOpeningSettings.OpeningShape = value.OpeningShape;
                OnPropertyChanged("ClusterSelectedOpeningShapeWrapper");
                OnPropertyChanged("IsClusterOpeningFixedSizeWithCircleShape");
                OnPropertyChanged("IsClusterOpeningFixedSizeWithOtherShapes");
                Restart();
            }
        }

        /// <summary>
        /// 公共管线碰撞设置模型
        /// </summary>
        public CommonDetailSettingModel CommonDetailSettingModel { get; private set; }

        /// <summary>
        /// 聚簇孔洞是否为固定尺寸的圆形孔洞
        /// </summary>
        public bool IsClusterOpeningFixedSizeWithCircleShape
        {
            get
            {
                // True only with automatic sizing off and Circle selected; with AutoSize on, both
                // flags are false whatever the shape is.
                return !ClusterOpeningAutoSize &&
                       ClusterSelectedOpeningShapeWrapper.OpeningShape == OpeningShapes.Circle;
            }
        }


        /// <summary>
        /// 聚簇孔洞是否为固定尺寸的非圆形孔洞
        /// </summary>
        public bool IsClusterOpeningFixedSizeWithOtherShapes
        {
            get
            {
                return !ClusterOpeningAutoSize &&
                       ClusterSelectedOpeningShapeWrapper.OpeningShape != OpeningShapes.Circle;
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
        /// Every setter calls this last, after the options have been changed and the notifications
        /// raised.
        /// </summary>
        private void Restart()
        {
            Config.Restart();
        }
    }
    #endregion
}
