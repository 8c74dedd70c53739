/*
 * Wraps a Revit duct as a generic MEP curve. It adds a typed accessor that casts the inherited
 * MEPCurve to Duct on first use and caches the result.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Entities
{
    /// <summary>
    /// 风管。
    /// </summary>
    public class GenericDuct : GenericMEPCurve
    {
        #region 属性字段

        /// <summary>
        /// 风管。
        /// </summary>
        private Duct _duct;

        #endregion

        #region 构造方法

        /// <summary>
        /// Taking a Duct here keeps that cached cast non-null.
        /// </summary>
        public GenericDuct(Duct mepCurve, RevitLinkInstance revitLinkInstance = null) : base(mepCurve, revitLinkInstance)
        {
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 风管。
        /// </summary>
        public Duct Duct => _duct ?? (_duct = MEPCurve as Duct);

        #endregion
    }
}
