using Braletor.Galrovio.Tools.IoC.Interfaces;

namespace Braletor.Galrovio.Revit.AddIn.Plugins
{
    /// <summary>
    /// A plug-in in the runtime folder, started by the add-in (Initialize, then Begin; End at shutdown).
    /// </summary>
    public interface IGalrovioPlugin
    {
        bool Initialize(IContainer container);

        bool Begin(IContainer container);

        bool End(IContainer container);
    }
}
