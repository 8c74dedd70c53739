/*
 * Keeps a fixed base offset and two maps keyed by integer id: points and offsets. Both maps are
 * created lazily on first access. The getters return null or 0 when the id is null or absent,
 * instead of throwing. The setters overwrite an existing entry or add a new one, so setting the
 * same id twice is allowed.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    internal class PipeSlopeContext
    {
        public PipeSlopeContext(double baseOffset)
        {
            BaseOffset = baseOffset;
        }

        public double BaseOffset { get; }
        private IDictionary<int, XYZ> _basePoints;
        private IDictionary<int, XYZ> BasePoints => _basePoints ?? (_basePoints = new Dictionary<int, XYZ>());

        private IDictionary<int, double> _offsets;
        private IDictionary<int, double> Offsets => _offsets ?? (_offsets = new Dictionary<int, double>());

        public XYZ GetBasePoint(int? id)
        {
            if (id == null)
            {
                return null;
            }
            // Looks up an id that has no stored point and returns null, the same result as a null
            // id.
            return !BasePoints.ContainsKey((int)id) ? null : BasePoints[(int)id];
        }

        public double GetOffset(int? id)
        {
            if (id == null) return 0;
            return !Offsets.ContainsKey((int)id) ? 0 : Offsets[(int)id];
        }

        /// <summary>
        /// Replaces an existing value, so unlike Dictionary.Add a repeated id never throws.
        /// </summary>
        public void SetBasePoint(int id, XYZ value)
        {
            if (BasePoints.ContainsKey(id))
            {
                BasePoints[id] = value;
            }
            else
            {
                BasePoints.Add(id, value);
            }
        }

        public void SetOffset(int id, double value)
        {
            if (Offsets.ContainsKey(id))
            {
                Offsets[id] = value;
            }
            else
            {
                Offsets.Add(id, value);
            }
        }
    }
}
