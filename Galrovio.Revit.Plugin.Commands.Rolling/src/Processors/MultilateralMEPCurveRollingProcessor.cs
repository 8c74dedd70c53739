/*
 * Handles multilateral rolling: it accepts a context only when the options ask for the
 * Multilateral rolling type. The dispatcher's reflection scan finds this type in the same
 * assembly, so the dispatcher uses it for such contexts.
 */
using System;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    /// <summary>
    /// 多边型管线卷边处理操作
    /// </summary>
    internal class MultilateralMEPCurveRollingProcessor : RevitContextObject, IMEPCurveRollingProcessor
    {
        #region IMEPCurveRollingProcessor
        public bool CanDoRolling(MEPCurveRollingContext context)
        {
            // Only the rolling type in the options is checked; the curves in the context are not
            // inspected.
            return context.Options.RollingType == RollingBaseType.Multilateral;
        }

        public void DoRolling(MEPCurveRollingContext context)
        {

        }

        public void Select(MEPCurveRollingContext context)
        {

        }

        /// <summary>
        /// 选择完成后改变选择数时引发
        /// </summary>
        public event EventHandler<int> SelectionChanged;
        #endregion
    }
}
