/*
 * Extends the element wrapper for MEP curves with a base line expressed in host-model coordinates,
 * cached after its first computation. The line is read from the curve in its own document. For a
 * linked element, both endpoints are mapped through the link's total transform and rebuilt as a
 * bound line.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// MEP 曲线。
    /// </summary>
    public class GenericMEPCurve : GenericElement
    {
        #region 属性字段

        /// <summary>
        /// 全局的基线。
        /// </summary>
        private Line _globalBaseLine;

        /// <summary>
        /// MEP 曲线。
        /// </summary>
        private MEPCurve _mepCurve;

        #endregion

        #region 构造方法

        /// <param name="mepCurve">MEP 曲线。</param>
        /// <param name="revitLinkInstance">所在的 Revit 链接文档实例。为空则表示非链接模型图元。</param>
        public GenericMEPCurve(MEPCurve mepCurve, RevitLinkInstance revitLinkInstance = null) : base(mepCurve,
            revitLinkInstance)
        {
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 全局的基线。
        /// </summary>
        public Line GlobalBaseLine
        {
            get
            {
                if (_globalBaseLine != null)
                    return _globalBaseLine;
                // GetBaseCurve returns the line in the coordinates of the curve's own document,
                // which for a linked element are the link's coordinates.
                _globalBaseLine = MEPCurve.GetBaseCurve<Line>();
                // Host elements keep the line as read, because their transform is identity. Linked
                // ones are rebuilt so the line can be compared directly with host geometry.
                if (IsLinked)
                    _globalBaseLine = Line.CreateBound(TotalTransform.OfPoint(_globalBaseLine.GetEndPoint(0)),
                        TotalTransform.OfPoint(_globalBaseLine.GetEndPoint(1)));
                return _globalBaseLine;
            }
        }

        /// <summary>
        /// MEP 曲线。
        /// </summary>
        public MEPCurve MEPCurve => _mepCurve ?? (_mepCurve = Element as MEPCurve);

        #endregion
    }
}
