/*
 * Holds an enable flag next to a LinkedRevitName string, both freely settable.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Models
{
    public class LinkedRevitOptionModel
    {
        public bool IsEnabled { get; set; }

        public string LinkedRevitName { get; set; }
    }
}
