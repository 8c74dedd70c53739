/*
 * Supplies a Revit family symbol for an opening in a host element. It first looks in the active
 * document for a family with the expected name and takes its first symbol. If there is none, it
 * writes an embedded family resource to a file under the runtime folder, imports that file, and
 * renames the result. Subclasses supply the family name and the resource name for each host and
 * shape. CanGenerateOpeningSymbol decides whether a provider applies. The runtime service gives
 * the cache root and is resolved from the container on first use.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Core.Interfaces;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Properties;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Providers.Base
{
    internal abstract class BaseOpeningSymbolProvider : RevitContextObject, IOpeningSymbolProvider
    {
        private IRuntime _runtime;

        public abstract bool CanGenerateOpeningSymbol(Element hostingElement, OpeningShapes openingShape);

        public FamilySymbol GenerateOpeningSymbol(
            Element hostingElement,
            OpeningShapes openingShape)
        {
            string openingFamilyName = GetOpeningFamilyName(hostingElement, openingShape);
            string openingFamilyResourceName = GetOpeningFamilyResourceName(hostingElement, openingShape);
            // The document lookup runs first, so a family already present under this name is
            // reused and the resource is imported only when none is found. The result can still be
            // null if the resource is missing or the import yields nothing.
            FamilySymbol openingSymbol = FindInDocument(openingFamilyName)
                                         ?? LoadFromResources(openingFamilyResourceName, openingFamilyName);

            return openingSymbol;
        }

        protected abstract string GetOpeningFamilyName(Element hostingElement, OpeningShapes openingShape);
        protected abstract string GetOpeningFamilyResourceName(Element hostingElement, OpeningShapes openingShape);

        private FamilySymbol FindInDocument(string familyName)
        {
            Family family = ActiveDocument.FindFamily(familyName);
            // Takes whichever symbol the family lists first, and gives null when no family has
            // that name.
            FamilySymbol familySymbol = family?.GetFamilySymbols().FirstOrDefault();

            return familySymbol;
        }

        private FamilySymbol LoadFromResources(string resourceName, string familyName)
        {
            object resourceObject = Resources.ResourceManager.GetObject(resourceName);

            // A missing resource or a non-byte-array resource yields null, which
            // GenerateOpeningSymbol passes on to its caller.
            if (!(resourceObject is byte[] bytes))
            {
                return null;
            }

            using (MemoryStream familyResourceStream = new MemoryStream(bytes))
            {
                string openingsPath = Path.Combine(Runtime.GetRuntimePath(), "openings");
                // The file name is the MD5 hash of the resource bytes, so identical content always
                // maps to the same path and is written only once, while different content gets a
                // separate file.
                string openingPath = Path.Combine(openingsPath, $"{familyResourceStream.Md5()}.rfa");
                FileInfo openingPathInfo = new FileInfo(openingPath);
                DirectoryInfo openingDirectory = openingPathInfo.Directory;

                // The file is written only when EnsureExist returns true and nothing exists at the
                // path yet. An existing file is imported as it is.
                if (openingDirectory.EnsureExist() && !openingPathInfo.Exists)
                {
                    using (FileStream fileStream = File.Create(openingPath))
                    {
                        if (familyResourceStream.CanSeek)
                        {
                            // CopyTo starts from the current position, so the stream is rewound to
                            // copy every byte even if the hashing above moved the position.
                            familyResourceStream.Seek(0, SeekOrigin.Begin);
                        }
                        
                        familyResourceStream.CopyTo(fileStream, 1024);
                    }
                }

                FamilySymbol openingSymbol = ActiveDocument
                    .ImportFirstFamilySymbol(openingPath, new FamilyLoadOptions(), false)
                    ?.EnsureAvailability(false);

                if (openingSymbol != null)
                {
                    // Renaming the family to the expected name lets FindInDocument find it on
                    // later calls and skip the import. The symbol gets a fixed type name.
                    openingSymbol.Family.Name = familyName;
                    openingSymbol.Name = "常规";
                }

                // Regenerates the document so the import and renames are applied before the symbol
                // is returned.
                ActiveDocument.Regenerate();

                return openingSymbol;
            }
        }

        protected IRuntime Runtime
        {
            // Resolved from the container on the first read and cached. A value assigned through
            // the setter replaces it.
            get => _runtime ?? (_runtime = Container.GetService<IRuntime>());
            set => _runtime = value;
        }
    }
}
