/*
 * Wraps a plate element and lazily collects its geometry: top, bottom and side planar faces, and
 * its solids. The constructor rejects elements that fail IsSupportedPlate, so every property can
 * assume a supported plate. Each property computes its sequence on first read and keeps it in a
 * field. For host objects the cached value is a deferred query that is re-evaluated on each
 * enumeration.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Utils;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Wrappers
{
    internal class PlateWrapper
    {
        private IEnumerable<PlanarFace> _downwardsPlanarFaces = null;
        private IEnumerable<PlanarFace> _sidewaysPlanarFaces = null;
        private IEnumerable<Solid> _solids = null;
        private IEnumerable<PlanarFace> _upwardsPlanarFaces = null;
        public PlateWrapper(Element plate)
        {
            if (!plate.IsSupportedPlate())
            {
                throw new System.ArgumentException(@"category of the given plate is not supported.", nameof(plate));
            }

            Plate = plate;
        }
        public IEnumerable<PlanarFace> DownwardsPlanarFaces
        {
            get
            {
                if (_downwardsPlanarFaces == null)
                {
                    // Host objects such as floors and roofs expose their bottom faces by reference
                    // through HostObjectUtils. Each reference is resolved back to geometry and
                    // only planar faces are kept, so a curved bottom face is dropped.
                    if (Plate is HostObject hostPlate)
                    {
                        _downwardsPlanarFaces = HostObjectUtils
                            .GetBottomFaces(hostPlate)
                            .Select(reference => hostPlate.GetGeometryObjectFromReference(reference) as Face)
                            .Where(face => face != null && face is PlanarFace)
                            .Cast<PlanarFace>();
                    }
                    else
                    {
                        // Other supported elements go through the command's GeometryUtils helper
                        // instead.
                        _downwardsPlanarFaces = GeometryUtils.GetElementDownwardsPlanarFaces(Plate);
                    }
                }
                return _downwardsPlanarFaces;
            }
        }
        public Element Plate { get; }
        /// <summary>
        /// Side faces and solids always come from GeometryUtils, with no host-object branch.
        /// </summary>
        public IEnumerable<PlanarFace> SidewaysPlanarFaces => _sidewaysPlanarFaces ?? (
            _sidewaysPlanarFaces = GeometryUtils.GetElementSidewaysPlanarFaces(Plate));
        public IEnumerable<Solid> Solids => _solids ?? (
            _solids = GeometryUtils.GetElementSolids(Plate));
        public IEnumerable<PlanarFace> UpwardsPlanarFaces
        {
            get
            {
                if (_upwardsPlanarFaces == null)
                {
                    // Same split as the bottom faces, using top-face references for host objects.
                    if (Plate is HostObject hostPlate)
                    {
                        _upwardsPlanarFaces = HostObjectUtils
                            .GetTopFaces(hostPlate)
                            .Select(reference => hostPlate.GetGeometryObjectFromReference(reference) as Face)
                            .Where(face => face != null && face is PlanarFace)
                            .Cast<PlanarFace>();
                    }
                    else
                    {
                        _upwardsPlanarFaces = GeometryUtils.GetElementUpwardsPlanarFaces(Plate);
                    }
                }
                return _upwardsPlanarFaces;
            }
        }
    }
}
