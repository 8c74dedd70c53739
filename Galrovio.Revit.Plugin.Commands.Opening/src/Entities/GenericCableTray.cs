/*
 * Wraps a Revit cable tray as a generic MEP curve. It adds a typed accessor that casts the
 * inherited MEPCurve to CableTray on first use and caches the result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 桥架。
    /// </summary>
    public class GenericCableTray : GenericMEPCurve
    {
        #region 属性字段

        /// <summary>
        /// 桥架。
        /// </summary>
        private CableTray _cableTray;

        #endregion

        #region 构造方法

        /// <summary>
        /// Taking a CableTray here keeps that cached cast non-null.
        /// </summary>
        public GenericCableTray(CableTray mepCurve, RevitLinkInstance revitLinkInstance = null) : base(mepCurve,
            revitLinkInstance)
        {
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 桥架。
        /// </summary>
        public CableTray CableTray => _cableTray ?? (_cableTray = MEPCurve as CableTray);

        #endregion
    }
}
