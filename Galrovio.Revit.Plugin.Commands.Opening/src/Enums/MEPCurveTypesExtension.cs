/*
 * Maps each MEPCurveTypes value to the Revit API class for that kind of curve and to a Chinese
 * display name. The mapped Type can be used to test or filter elements by runtime class. Both
 * methods throw ArgumentOutOfRangeException for values they do not list.
 */
using System;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    /// <summary>
    /// 图元类型。
    /// </summary>
    public static class MEPCurveTypesExtension
    {
        /// <summary>
        /// 图元类型映射。
        /// </summary>
        public static Type MappingType(this MEPCurveTypes type)
        {
            // This returns the class itself, not an instance. For example, Pipe maps to
            // typeof(Pipe) from the plumbing namespace.
            switch (type)
            {
                case MEPCurveTypes.Duct:
                    return typeof(Duct);
                case MEPCurveTypes.Pipe:
                    return typeof(Pipe);
                case MEPCurveTypes.CableTray:
                    return typeof(CableTray);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// 获取名称。
        /// </summary>
        /// <param name="type">图元类型。</param>
        public static string Name(this MEPCurveTypes type)
        {
            // Names cover the same three cases as MappingType, so a new curve type must be added
            // to both switches.
            switch (type)
            {
                case MEPCurveTypes.Duct:
                    return "风管";
                case MEPCurveTypes.Pipe:
                    return "水管";
                case MEPCurveTypes.CableTray:
                    return "桥架";
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
