/*
 * Sizes, shapes and names the opening for one pipe crossing a host. The automatic diameter is
 * built from the pipe's Diameter, its insulation thickness and the settings' margin, or taken from
 * a size table in the settings, as chosen by PipeCircleOpeningAutoSizeMode. The automatic width
 * and height both reuse that diameter, so the automatic outline is as wide as it is tall.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    /// <summary>
    /// 单根管道洞口数据
    /// </summary>
    internal class SinglePipeOpeningData : SingleMEPCurveOpeningData
    {
        #region - Fields -

        /// <summary>
        /// Pipe-typed copies of the objects handed to the base, so the overrides can reach Pipe and
        /// the pipe-only settings.
        /// </summary>
        private readonly GenericPipe _passingPipe;
        private readonly PipeOpeningSettings _pipeOpeningSettings;

        #endregion

        #region - Constructors -

        /// <summary>
        /// 初始化<see cref="SinglePipeOpeningData"/>
        /// </summary>
        /// <param name="hostingElement">承建元素</param>
        /// <param name="passingPipe">穿建管道</param>
        /// <param name="pipeOpeningSettings">管道洞口设定</param>
        /// <param name="generalOpeningSettings">通用洞口设定</param>
        public SinglePipeOpeningData(Element hostingElement, GenericPipe passingPipe,
            PipeOpeningSettings pipeOpeningSettings,
            GeneralOpeningSettings generalOpeningSettings)
            : base(hostingElement, passingPipe, pipeOpeningSettings, generalOpeningSettings)
        {
            _passingPipe = passingPipe;
            _pipeOpeningSettings = pipeOpeningSettings;
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// 获取自动确定圆直径
        /// </summary>
        /// <returns>圆直径</returns>
        protected override double? GetAutoDiameter()
        {
            var outerDiameter = _passingPipe.Pipe.Diameter;
            // The insulation thickness is counted twice below, once for each side of the pipe.
            var insulationThickness = _passingPipe.Pipe.get_Parameter(BuiltInParameter.RBS_PIPE_INSULATION_THICKNESS)
                .AsDouble();
            switch (_pipeOpeningSettings.PipeCircleOpeningAutoSizeMode)
            {
                case PipeCircleOpeningAutoSizeModes.ByDefault:
                    // Example in Revit's internal feet: diameter 0.5, insulation 0.05 and margin
                    // 0.1 give 0.5 + 0.1 + 0.2 = 0.8.
                    return outerDiameter + 2 * insulationThickness + 2 * _pipeOpeningSettings.AutoSizeMargin;
                case PipeCircleOpeningAutoSizeModes.ByFirstClassPipeSize:
                    // The table lookup is keyed by the pipe diameter; when it returns null the
                    // default formula is used instead.
                    return _pipeOpeningSettings.GetFirstClassPipeOuterDiameter(outerDiameter) ??
                           outerDiameter + 2 * insulationThickness + 2 * _pipeOpeningSettings.AutoSizeMargin;
                case PipeCircleOpeningAutoSizeModes.BySecondClassPipeSize:
                    return _pipeOpeningSettings.GetSecondClassPipeOuterDiameter(outerDiameter) ??
                           outerDiameter + 2 * insulationThickness + 2 * _pipeOpeningSettings.AutoSizeMargin;
                default:
                    // Any mode value not listed above throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// 获取洞口自动高度
        /// </summary>
        /// <returns>洞口长度</returns>
        protected override double? GetAutoHeight()
        {
            // Height and width use the same value, giving a square or a circle.
            return GetAutoDiameter();
        }

        /// <summary>
        /// 获取洞口自动宽
        /// </summary>
        /// <returns>洞口自动宽度</returns>
        protected override double? GetAutoWidth()
        {
            return GetAutoDiameter();
        }

        /// <summary>
        /// 获取洞型
        /// </summary>
        /// <returns>洞型</returns>
        protected override OpeningShapes? GetShape()
        {
            // Auto resolves to Circle; any other configured shape is used unchanged.
            return _pipeOpeningSettings.OpeningShape == OpeningShapes.Auto
                ? OpeningShapes.Circle
                : _pipeOpeningSettings.OpeningShape;
        }

        /// <summary>
        /// 获取子族类型名称
        /// </summary>
        /// <returns>子族类型名称</returns>
        protected override string GetTypeName()
        {
            // The name is the display text of the pipe's segment parameter with "洞口" appended, so
            // it changes with the pipe's segment.
            return _passingPipe.Pipe.get_Parameter(BuiltInParameter.RBS_PIPE_SEGMENT_PARAM).AsValueString() + "洞口";
        }

        #endregion
    }
}
