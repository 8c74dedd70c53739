/*
 * Holds pipe opening settings: a circular shape by default, an auto-size mode, and a table that
 * pairs nominal diameters with outer diameters in millimetres. Each lookup converts a nominal
 * diameter from internal units to whole millimetres and sorts a copy of the table with
 * PipeSizeComparer. It then returns the outer diameter of the first larger entry, or of the entry
 * after that, converted back to internal units. It returns null when the table has no such entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Settings
{
    public class PipeOpeningSettings : MEPCurveOpeningSettings
    {
        public override OpeningShapes OpeningShape { get; set; } = OpeningShapes.Circle;

        public PipeCircleOpeningAutoSizeModes PipeCircleOpeningAutoSizeMode { get; set; } =
            PipeCircleOpeningAutoSizeModes.ByDefault;

        /// <summary>
        /// Each pair is a nominal diameter and an outer diameter, both in millimetres rather than
        /// internal units, so the lookups convert the values.
        /// </summary>
        public PipeSize[] PipeSizesArray { get; set; } = new[]
        {
            new PipeSize(6.0, 8.0),
            new PipeSize(8.0, 10.0),
            new PipeSize(10.0, 12.0),
            new PipeSize(15.0, 15.0),
            new PipeSize(20.0, 22.0),
            new PipeSize(25.0, 28.0),
            new PipeSize(32.0, 35.0),
            new PipeSize(40.0, 42.0),
            new PipeSize(50.0, 54.0),
            new PipeSize(65.0, 67.0),
            new PipeSize(80.0, 85.0),
            new PipeSize(100.0, 108.0),
            new PipeSize(125.0, 133.0),
            new PipeSize(150.0, 159.0),
            new PipeSize(200.0, 219.0),
            new PipeSize(250.0, 267.0),
            new PipeSize(300.0, 325.0)
        };

        internal double? GetFirstClassPipeOuterDiameter(double nominalDiameter)
        {
            // Sorts a copy, so PipeSizesArray keeps its order for the caller and for other
            // lookups.
            List<PipeSize> sortedPipeSizesArray = new List<PipeSize>(PipeSizesArray);
            sortedPipeSizesArray.Sort(new PipeSizeComparer());
            // Rounding absorbs conversion error, so a value such as 49.9999 mm becomes 50 and
            // compares exactly against the table entries.
            double mmDiameter = Math.Round(nominalDiameter.InternalToMillimeter());
            // The comparison is strict, so an exact match moves up to the next size. If the sorted
            // order is ascending, a 50 mm input picks the 65 mm entry and returns 67 mm. An input
            // of 300 mm or more finds nothing and returns null.
            PipeSize pipeSize = sortedPipeSizesArray.FirstOrDefault(pipeSize1 => pipeSize1.NominalDiameter > mmDiameter);

            return pipeSize?.OuterDiameter.MillimeterToInternal();
        }

        internal double? GetSecondClassPipeOuterDiameter(double nominalDiameter)
        {
            List<PipeSize> sortedPipeSizesArray = new List<PipeSize>(PipeSizesArray);
            sortedPipeSizesArray.Sort(new PipeSizeComparer());
            double mmDiameter = Math.Round(nominalDiameter.InternalToMillimeter());

            PipeSize pipeSize = sortedPipeSizesArray
                .SkipWhile(pipeSize1 => pipeSize1.NominalDiameter <= mmDiameter).Skip(1).FirstOrDefault();

            return pipeSize?.OuterDiameter.MillimeterToInternal();
        }
    }
}
