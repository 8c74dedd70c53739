using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Cutters
{
    /// <summary>
    /// Places the opening family (and the casing, where one is set) where a run crosses a host,
    /// and cuts the host with it.
    /// </summary>
    internal class OpeningCutterFactory : RevitContextObject, IOpeningCutter
    {
        /// <summary>
        /// Instance parameters of the opening and casing families, as lengths.
        /// </summary>
        private const string DiameterParameterName = "直径";
        private const string WidthParameterName = "宽度";
        private const string HeightParameterName = "高度";
        private const string DepthParameterName = "深度";

        public bool CanCreateOpening(Element hostingElement, IOpeningData openingData)
        {
            return hostingElement != null && openingData != null &&
                   openingData.EndPoints != null && openingData.EndPoints.Count == 2 && openingData.EndPoints.All(point => point != null) &&
                   openingData.Width > 0 && openingData.Height > 0 &&
                   openingData.OpeningSymbol != null;
        }

        public bool CreateOpening(Element hostingElement, IOpeningData openingData)
        {
            var opening = PlaceInstance(hostingElement, openingData, GetTypedSymbol(openingData.OpeningSymbol, openingData.TypeName));
            if (InstanceVoidCutUtils.CanBeCutWithVoid(hostingElement) && !InstanceVoidCutUtils.InstanceVoidCutExists(hostingElement, opening))
            {
                InstanceVoidCutUtils.AddInstanceVoidCut(ActiveDocument, hostingElement, opening);
            }

            try
            {
                var casingSymbol = openingData.CasingSymbol;
                if (casingSymbol != null)
                {
                    PlaceInstance(hostingElement, openingData, casingSymbol);
                }
            }
            catch (Exception exception)
            {
                // A casing that cannot be had leaves the opening in place.
                Error(exception);
            }

            return true;
        }

        /// <summary>
        /// The type of the opening family named after the run (e.g. "镀锌钢管洞口"), made once.
        /// </summary>
        private static FamilySymbol GetTypedSymbol(FamilySymbol symbol, string typeName)
        {
            if (string.IsNullOrEmpty(typeName) || symbol.Name == typeName)
            {
                return symbol;
            }

            var typedSymbol = symbol.Family.GetFamilySymbols().FirstOrDefault(familySymbol => familySymbol.Name == typeName) ??
                              symbol.Duplicate(typeName) as FamilySymbol;
            return typedSymbol.EnsureAvailability(false);
        }

        /// <summary>
        /// Walls and beams take the instance at the first end point; plates at the lower one, as
        /// the data's offset to level is measured there. The depth spans both end points.
        /// </summary>
        private FamilyInstance PlaceInstance(Element hostingElement, IOpeningData openingData, FamilySymbol symbol)
        {
            var endPoints = openingData.EndPoints;
            var isPlate = hostingElement.IsFloor() || hostingElement.IsCeiling() || hostingElement.IsRoof() || hostingElement.IsRoofSoffit();
            var location = isPlate && endPoints[1].Z < endPoints[0].Z ? endPoints[1] : endPoints[0];

            var instance = ActiveDocument.Create.NewFamilyInstance(location, symbol, hostingElement, openingData.Level, StructuralType.NonStructural);
            if (openingData.Shape == OpeningShapes.Circle)
            {
                instance.LookupParameter(DiameterParameterName)?.Set(openingData.Diameter ?? openingData.Width);
            }
            else
            {
                instance.LookupParameter(WidthParameterName)?.Set(openingData.Width);
                instance.LookupParameter(HeightParameterName)?.Set(openingData.Height);
            }

            instance.LookupParameter(DepthParameterName)?.Set(endPoints[0].DistanceTo(endPoints[1]));
            if (openingData.OffsetToLevel.HasValue)
            {
                instance.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)?.Set(openingData.OffsetToLevel.Value);
            }

            if (openingData.Rotation != null)
            {
                ElementTransformUtils.RotateElement(ActiveDocument, instance.Id, openingData.Rotation.Item1, openingData.Rotation.Item2);
            }

            return instance;
        }
    }
}
