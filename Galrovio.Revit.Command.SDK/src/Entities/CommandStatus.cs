namespace Braletor.Galrovio.Revit.Plugin.Entities
{
    /// <summary>
    /// Numeric values are explicit and not ordered by outcome. Succeeded is 100 and Failed is -1.
    /// </summary>
    internal enum CommandStatus
    {
        Failed = -1,
        Succeeded = 100,
        Cancelled = 1,
        Restarting = 2,
        Undoing = 3,
        Paused = 4
    }
}
