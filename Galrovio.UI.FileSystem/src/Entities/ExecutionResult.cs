namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Defines execution result of command
    /// </summary>
    public enum ExecutionResult
    {
        /// <summary>
        /// Execution succeeded
        /// </summary>
        Success,
        /// <summary>
        /// Execution failed
        /// </summary>
        Fail
    }
}
