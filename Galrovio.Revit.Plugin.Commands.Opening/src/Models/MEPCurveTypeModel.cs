/*
 * Pairs an MEPCurveTypes value with an enable flag; both properties are settable without checks.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Models
{
    public class MEPCurveTypeModel
    {
        public bool IsEnabled { get; set; }

        public MEPCurveTypes MEPCurveType { get; set; }
    }
}
