/*
 * Orders pipe sizes by ascending nominal diameter, for use in sorting.
 */
using System;
using System.Collections.Generic;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Comparers {
    /// <summary>
    /// Sorting the nums of the specified pipe sizes.
    /// </summary>
    [CLSCompliant(false)]
    internal class PipeSizeComparer : IComparer<PipeSize> {
        public int Compare(PipeSize x, PipeSize y) {
            // A null on either side throws ArgumentException instead of being ordered.
            if (x == null || y == null) {
                throw new ArgumentException();
            }

            if (x.NominalDiameter > y.NominalDiameter) return 1;
            if (x.NominalDiameter < y.NominalDiameter) return -1;
            // Equal diameters return 0, so the sort decides the order among them.
            return 0;
        }
    }
}
