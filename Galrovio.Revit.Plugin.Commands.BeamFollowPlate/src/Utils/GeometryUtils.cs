using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Utils
{
    /// <summary>
    /// Solids of an element and their planar faces sorted by where they face, for plates that do not
    /// report their own top and bottom faces.
    /// </summary>
    internal static class GeometryUtils
    {
        private const double Tolerance = 1.0e-6;

        public static IEnumerable<Solid> GetElementSolids(Element element)
        {
            return element?.get_Geometry(new Autodesk.Revit.DB.Options { DetailLevel = ViewDetailLevel.Fine })
                ?.Filter<Solid>()
                .Where(solid => !solid.Faces.IsEmpty)
                .ToList() ?? new List<Solid>();
        }

        public static IEnumerable<PlanarFace> GetElementUpwardsPlanarFaces(Element element)
        {
            return GetElementPlanarFaces(element, normal => normal.Z > Tolerance);
        }

        public static IEnumerable<PlanarFace> GetElementDownwardsPlanarFaces(Element element)
        {
            return GetElementPlanarFaces(element, normal => normal.Z < -Tolerance);
        }

        public static IEnumerable<PlanarFace> GetElementSidewaysPlanarFaces(Element element)
        {
            return GetElementPlanarFaces(element, normal => Math.Abs(normal.Z) <= Tolerance);
        }

        private static IEnumerable<PlanarFace> GetElementPlanarFaces(Element element, Func<XYZ, bool> facing)
        {
            return GetElementSolids(element)
                .SelectMany(solid => solid.Faces.OfType<PlanarFace>())
                .Where(face => facing(face.FaceNormal))
                .ToList();
        }
    }
}
