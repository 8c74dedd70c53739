/*
 * Resolves an assembly request by loading a DLL of the same name from a Revit-version folder under
 * the runtime's bin directory. When that version's folder has no match, it falls back to older
 * version folders.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Braletor.Galrovio.Revit.AddIn;
using Braletor.Galrovio.Revit.AddIn.AssemblyResolve;
using Braletor.Galrovio.Tools.Logger;

namespace Braletor.Galrovio.Revit.Plugin
{
    internal class RevitCoreAssemblyResolver : LogObject, IAssemblyResolver
    {
        private Application _app;

        /// <summary>
        /// The Revit Application is fetched from the container on first use and then cached.
        /// </summary>
        private Application App => _app ?? (_app = Container.GetService<Application>());

        public string GetName()
        {
            return "Revit Core Assembly Resolver";
        }

        public int GetPriority()
        {
            return 1;
        }

        public Assembly Resolve(AssemblyName assemblyName)
        {
            try
            {
                var compatibleAssemblyPath = GetCompatibleAssemblyPath(assemblyName);
                // A null path makes File.Exists false, so an assembly that cannot be found returns
                // null and other resolvers can try. Load errors are logged and also return null.
                return !File.Exists(compatibleAssemblyPath) ? null : Assembly.LoadFrom(compatibleAssemblyPath);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        private string GetCompatibleAssemblyPath(AssemblyName assemblyName)
        {
            var requestPath = Path.Combine(GalrovioAddInRuntime.CurrentRuntime.RuntimeFolder, "bin", App.VersionNumber, assemblyName.Name + ".dll");
            if (File.Exists(requestPath)) return requestPath;
            int versionNumber;
            // For example, with Revit 2019 the search tries bin\\2019, then 2018, 2017, 2016 and
            // 2015, and it stops after 2015. A non-numeric version number checks only its own
            // folder.
            if (int.TryParse(App.VersionNumber, out versionNumber))
                while (versionNumber > 2015)
                {
                    versionNumber--;
                    var altVersionPath = Path.Combine(GalrovioAddInRuntime.CurrentRuntime.RuntimeFolder, "bin", versionNumber.ToString(),
                        assemblyName.Name + ".dll");
                    if (File.Exists(altVersionPath)) return altVersionPath;
                }
            return null;
        }
    }
}
