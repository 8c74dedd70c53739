/*
 * Provides the circular opening family for ceilings. It applies only to a ceiling host with the
 * Circle shape. The family name comes from a resource string, and the embedded family resource is
 * chosen from the application version that the runtime reports.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Core.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Providers.Base;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Providers.Ceilings
{
    internal class CeilingCircleOpeningSymbolProvider : BaseCeilingOpeningSymbolProvider
    {
        public override bool CanGenerateOpeningSymbol(
            Element hostingElement,
            OpeningShapes openingShape)
        {
            return base.CanGenerateOpeningSymbol(hostingElement, openingShape) &&
                   openingShape == OpeningShapes.Circle;
        }

        protected override string GetOpeningFamilyName(Element hostingElement, OpeningShapes openingShape)
        {
            return Resources.nameof_opening_ceiling_circle;
        }

        protected override string GetOpeningFamilyResourceName(Element hostingElement, OpeningShapes openingShape)
        {
            string revitVersion = Runtime.GetAppVersion();

            // Every version string, listed or not, reaches the same return, so a version such as
            // "2019" also gets the opening_ceiling_circle_revit2014 resource.
            switch (revitVersion)
            {
                case "2018":
                case "2017":
                case "2016":
                case "2015":
                case "2014":
                default:
                    return "opening_ceiling_circle_revit2014";
            }
        }
    }
}
