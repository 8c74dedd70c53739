/*
 * Declares a provider that, for a hosting element and an opening shape, checks whether an opening
 * family symbol can be produced and then generates it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Braletor.Galrovio.Core.Folders;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    internal interface IOpeningSymbolProvider
    {
        bool CanGenerateOpeningSymbol(Autodesk.Revit.DB.Element hostingElement, OpeningShapes openingShape);

        FamilySymbol GenerateOpeningSymbol(Autodesk.Revit.DB.Element hostingElement, OpeningShapes openingShape);
    }
}
