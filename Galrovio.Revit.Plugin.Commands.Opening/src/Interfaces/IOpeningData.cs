/*
 * Describes the data needed to place one opening: casing and opening symbols, size, level, offset,
 * end points, rotation and shape. It also declares a factory that builds this data for a hosting
 * element in one of two ways. One takes a single passing MEP curve with its curve opening
 * settings, and the other takes a list of curves with cluster settings. Diameter and OffsetToLevel
 * are nullable, so they may have no value, while Width and Height are plain doubles.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using System;
using System.Collections.Generic;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    internal interface IOpeningData
    {
        FamilySymbol CasingSymbol { get; }

        double? Diameter { get; }

        List<XYZ> EndPoints { get; }

        double Height { get; }

        Level Level { get; }

        double? OffsetToLevel { get; }

        FamilySymbol OpeningSymbol { get; }

        Tuple<Autodesk.Revit.DB.Line, double> Rotation { get; }

        OpeningShapes Shape { get; }

        string TypeName { get; }

        double Width { get; }
    }

    internal interface IOpeningDataFactory
    {
        IOpeningData CreateOpeningData(Autodesk.Revit.DB.Element hostingElement, GenericMEPCurve passingCurve,
            MEPCurveOpeningSettings openingSettings, GeneralOpeningSettings generalOpeningSettings);


        IOpeningData CreateOpeningData(Autodesk.Revit.DB.Element hostingElement, List<GenericMEPCurve> passingCurves,
            ClusterOpeningSettings clusterOpeningSettings, GeneralOpeningSettings generalOpeningSettings);
    }
}
