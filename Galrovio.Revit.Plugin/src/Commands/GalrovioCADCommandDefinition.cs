/*
 * Describes one .gcd JSON file: the command assembly path, an enabled flag, a name and a version
 * string. Parse reads and deserializes the file and anchors a relative assembly path to the file's
 * own folder. It returns null instead of throwing, which lets a scan skip bad files. Equality and
 * hashing depend only on Assembly, so definitions with different names or versions but the same
 * path are equal.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using Braletor.Galrovio.Tools.Extensions;
using static System.IO.File;

namespace Braletor.Galrovio.Revit.Plugin.Commands
{
    [DataContract]
    internal class GalrovioCADCommandDefinition
    {
        [DataMember(Name = "assembly")]
        public string Assembly { get; set; }

        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }

        internal static GalrovioCADCommandDefinition Parse(FileInfo file)
        {
            try
            {
                // Without a directory, a relative assembly path could not be resolved.
                if (string.IsNullOrWhiteSpace(file.DirectoryName))
                    return null;
                var definition = new JavaScriptSerializer().Deserialize<GalrovioCADCommandDefinition>(ReadAllText(file.FullName));
                // For example, "tools\\A.dll" in C:\\rt\\x.gcd becomes C:\\rt\\x\\tools\\A.dll. A
                // missing assembly value makes Path.Combine throw, and the catch turns that into
                // null.
                if (!Path.IsPathRooted(definition.Assembly))
                    definition.Assembly = Path.Combine(file.DirectoryName, definition.Assembly);
                return definition;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override bool Equals(object obj)
        {
            var definition = obj as GalrovioCADCommandDefinition;
            if (definition != null) return Equals(definition);
            return false;
        }

        public override int GetHashCode()
        {
            // Kept consistent with Equals, which compares Assembly with an ordinal, case-sensitive
            // string comparison.
            return Assembly?.GetHashCode() ?? 0;
        }

        protected bool Equals(GalrovioCADCommandDefinition other)
        {
            return string.Equals(Assembly, other.Assembly);
        }

        public static bool operator ==(GalrovioCADCommandDefinition left, GalrovioCADCommandDefinition right)
        {
            // The static object.Equals handles null on either side before it calls the virtual
            // Equals.
            return Equals(left, right);
        }

        public static bool operator !=(GalrovioCADCommandDefinition left, GalrovioCADCommandDefinition right)
        {
            return !Equals(left, right);
        }
    }
}
