/*
 * Picks the concrete opening-data object for a host element and either one MEP curve or a group of
 * curves. The single-curve method pairs the curve's runtime type with a settings object of the
 * same kind. The cluster method chooses vertical or horizontal data from the host's category. Both
 * pass the host and settings straight to the chosen constructor and return null when no case fits.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;

namespace Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas
{
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    internal class OpeningDataFactory : IOpeningDataFactory
    {
        /// <summary>
        /// A case matches only when the curve and the settings are the same kind, so a pipe passed
        /// with duct settings falls through to the default and yields null rather than throwing.
        /// </summary>
        public IOpeningData CreateOpeningData

        (

            Element hostingElement,

            GenericMEPCurve passingCurve,

            MEPCurveOpeningSettings openingSettings,

            GeneralOpeningSettings generalOpeningSettings
        )

        {
            switch (passingCurve)
            {
                case GenericPipe pipe when openingSettings is PipeOpeningSettings pipeOpeningSettings:

                    return new SinglePipeOpeningData(hostingElement, pipe, pipeOpeningSettings, generalOpeningSettings);
                case GenericDuct duct when openingSettings is DuctOpeningSettings ductOpeningSettings:

                    return new SingleDuctOpeningData(hostingElement, duct, ductOpeningSettings, generalOpeningSettings);
                case GenericCableTray cableTray when openingSettings is CableTrayOpeningSettings cableTrayOpeningSettings:

                    return new SingleCableTrayOpeningData(hostingElement, cableTray, cableTrayOpeningSettings,
                        generalOpeningSettings);
                default:
                    return null;
            }
        }


        public IOpeningData CreateOpeningData

        (

            Element hostingElement,

            List<GenericMEPCurve> passingCurves,

            ClusterOpeningSettings clusterOpeningSettings,

            GeneralOpeningSettings generalOpeningSettings
        )

        {
            // Walls and beams get the vertical variant, and floors, ceilings, roofs and roof
            // soffits get the horizontal one; the curve list is passed on as given.
            if (hostingElement.IsWall() || hostingElement.IsBeam())

            {
                return new ClusterMEPCurveVerticalOpeningData(hostingElement, passingCurves, clusterOpeningSettings,
                    generalOpeningSettings);
            }
            if

            (
                hostingElement.IsFloor() || hostingElement.IsCeiling() || hostingElement.IsRoof() ||
                hostingElement.IsRoofSoffit())

            {
                return new ClusterMEPCurveHorizontalOpeningData(hostingElement, passingCurves, clusterOpeningSettings,
                    generalOpeningSettings);
            }
            // Any other host category returns null, so callers must handle a missing result.
            return null;
        }
    }
}
