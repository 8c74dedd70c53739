/*
 * Provides the elliptical opening family for ceilings. It applies only to a ceiling host with the
 * Ellipse shape. The family name comes from a resource string, and the embedded family resource is
 * chosen from the application version that the runtime reports.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Providers.Base;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Providers.Ceilings
{
    internal class CeilingEllipseOpeningSymbolProvider : BaseCeilingOpeningSymbolProvider
    {
        public override bool CanGenerateOpeningSymbol(
            Element hostingElement,
            OpeningShapes openingShape)
        {
            return base.CanGenerateOpeningSymbol(hostingElement, openingShape) &&
                   openingShape == OpeningShapes.Ellipse;
        }

        protected override string GetOpeningFamilyName(Element hostingElement, OpeningShapes openingShape)
        {
            return Resources.nameof_opening_ceiling_ellipse;
        }

        protected override string GetOpeningFamilyResourceName(Element hostingElement, OpeningShapes openingShape)
        {
            string revitVersion = Runtime.GetAppVersion();

            // All listed versions share the same branch with default, so any version string, such
            // as "2020", returns opening_ceiling_ellipse_revit2014.
            switch (revitVersion)
            {
                case "2018":
                case "2017":
                case "2016":
                case "2015":
                case "2014":
                default:
                    return "opening_ceiling_ellipse_revit2014";
            }
        }
    }
}
