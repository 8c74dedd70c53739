/*
 * Chooses whether an opening is based on the passing element or the hosting element.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Enums
{
    public enum OpeningBaseTypes
    {
        ByPassingElement = 0,
        ByHostingElement = 1,
    }
}
