using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB.Plumbing;

using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.SlopeValueProviders
{
    /// <summary>
    /// Gives each pipe the slope of its diameter from the current named table, signed by
    /// direction and in percent like the uniform provider.
    /// </summary>
    public class CovariantSlopeValueProvider : IPipeSlopeValueProvider
    {
        /// <summary>
        /// Named diameter (mm) / slope (%) tables; the view model edits the lists in place.
        /// </summary>
        public List<Tuple<string, List<DiameterSlopePair>>> SlopeValuesOptionalList { get; } = new List<Tuple<string, List<DiameterSlopePair>>>
        {
            Tuple.Create("排水管通用坡度", CreatePairs(3.5, 2.5, 2, 1.5, 1, 0.8)),
            Tuple.Create("排水管最小坡度", CreatePairs(2.5, 1.5, 1.2, 1, 0.7, 0.5)),
            Tuple.Create("自定义", CreatePairs(3.5, 2.5, 2, 1.5, 1, 0.8))
        };

        public int CurrentGroupIndex { get; set; }

        /// <summary>
        /// A table row applies to the diameters above the previous row's up to its own (so a row
        /// inserted between two with the next row's slope changes nothing); a pipe larger than the
        /// last row takes the last row, and an empty table gives 0.
        /// </summary>
        public double GetSlope(Pipe pipe, SlopeDirections direction)
        {
            var pairs = SlopeValuesOptionalList[CurrentGroupIndex].Item2.OrderBy(pair => pair.Diameter).ToList();
            if (pairs.Count == 0)
            {
                return 0;
            }

            var diameter = pipe.Diameter.InternalToMillimeter();
            var pair = pairs.FirstOrDefault(p => p.Diameter > diameter || p.Diameter.IsEqualTo(diameter)) ?? pairs[pairs.Count - 1];
            return pair.Slope * (direction == SlopeDirections.SlopeUp ? 1 : -1);
        }

        private static List<DiameterSlopePair> CreatePairs(params double[] slopes)
        {
            var diameters = new double[] { 50, 75, 100, 125, 150, 200 };
            return slopes.Select((slope, i) => new DiameterSlopePair(diameters[i], slope)).ToList();
        }
    }
}
