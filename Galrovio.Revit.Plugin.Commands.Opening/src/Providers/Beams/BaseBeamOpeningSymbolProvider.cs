/*
 * Limits opening-symbol providers to beam hosts: whatever the shape, a subclass applies only when
 * the host passes IsBeam, and subclasses add their own shape check.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Providers.Base;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Providers.Beams
{
    internal abstract class BaseBeamOpeningSymbolProvider : BaseOpeningSymbolProvider
    {
        public override bool CanGenerateOpeningSymbol(
            Element hostingElement,
            OpeningShapes openingShape)
        {
            return hostingElement.IsBeam();
        }
    }
}
