using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    /// <summary>
    /// Lets through the enabled MEP curve types and building components; in a linked model, the
    /// linked element that the reference points at is tested.
    /// </summary>
    internal class OpeningSelectionFilter : ISelectionFilter
    {
        private readonly IEnumerable<BuiltInCategory> _categories;
        private readonly Document _hostDocument;
        private readonly IEnumerable<Type> _types;

        public OpeningSelectionFilter(IEnumerable<Type> types, IEnumerable<BuiltInCategory> categories, Document hostDocument = null)
        {
            _types = types;
            _categories = categories;
            _hostDocument = hostDocument;
        }

        public bool AllowElement(Element elem)
        {
            // Linked picks hand the link instance to this test; the linked element is tested by
            // AllowReference.
            return _hostDocument != null ? elem is RevitLinkInstance : Allows(elem);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            if (_hostDocument == null)
            {
                return false;
            }

            var linkDocument = (_hostDocument.GetElement(reference.ElementId) as RevitLinkInstance)?.GetLinkDocument();
            return Allows(linkDocument?.GetElement(reference.LinkedElementId));
        }

        private bool Allows(Element element)
        {
            return element.BelongTo(_types) || element.BelongTo(_categories);
        }
    }
}
