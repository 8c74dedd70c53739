/*
 * Declares a cutter that checks whether an opening can be made in a hosting element from given
 * opening data, and then creates that opening.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    internal interface IOpeningCutter
    {
        bool CanCreateOpening(Autodesk.Revit.DB.Element hostingElement, IOpeningData openingData);

        bool CreateOpening(Autodesk.Revit.DB.Element hostingElement, IOpeningData openingData);
    }
}
