namespace Braletor.Galrovio.UI.FileSystem.Entities
{
    /// <summary>
    /// Execution data.
    /// </summary>
    public abstract class ExecutionData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionData"/> class.
        /// </summary>
        protected ExecutionData()
        { }

        /// <summary>
        /// Gets the result of the execution.
        /// </summary>
        public ExecutionResult Result { get; internal set; }
    }
}
