/*
 * Tags a class with an identity GUID; Guid.Parse throws on an unparsable string.
 */
using System;

namespace Braletor.Galrovio.Revit.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CADCommandAttribute : Attribute
    {
        public CADCommandAttribute(string guid)
        {
            Guid = Guid.Parse(guid);
        }

        public Guid Guid { get; }
    }
}
