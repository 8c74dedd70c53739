using Autodesk.Revit.ApplicationServices;
using Braletor.Galrovio.Core.Interfaces;

namespace Braletor.Galrovio.Revit.AddIn
{
    /// <summary>
    /// The folder the add-in was loaded from (assemblies, *.gcd files, bin\&lt;year&gt;, caches).
    /// </summary>
    public class GalrovioAddInRuntime : IRuntime
    {
        private readonly Application _app;

        public GalrovioAddInRuntime(string runtimeFolder, Application app)
        {
            RuntimeFolder = runtimeFolder;
            _app = app;
        }

        /// <summary>
        /// Set by the add-in when Revit starts it.
        /// </summary>
        public static GalrovioAddInRuntime CurrentRuntime { get; internal set; }

        public string RuntimeFolder { get; }

        public string GetRuntimePath()
        {
            return RuntimeFolder;
        }

        public string GetAppVersion()
        {
            return _app?.VersionNumber;
        }
    }
}
