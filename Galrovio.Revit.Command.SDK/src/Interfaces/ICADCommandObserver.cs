namespace Braletor.Galrovio.Revit.Plugin.Interfaces
{
    /// <summary>
    /// The command base constructor calls Watch for every command instance it creates.
    /// </summary>
    public interface ICADCommandObserver
    {
        bool IsAnyCommandRunning();

        void Watch(Commands.GalrovioRevitCommand cadCommand);
    }
}
