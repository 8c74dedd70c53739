namespace Braletor.Galrovio.UI.FileSystem.Interfaces
{
    using System;
    using System.Threading.Tasks;

    using Braletor.Galrovio.UI.Entities;

    /// <summary>
    /// Defines capabilities of manage operations for file manager.
    /// </summary>
    public interface IOperationService
    {
        /// <summary>
        /// After file manager changed its context, the event will be raised.
        /// </summary>
        event EventHandler RefreshRequired;

        /// <summary>
        /// Get operations to present in frontend.
        /// </summary>
        /// <param name="context">File system context</param>
        /// <returns>Operations configured from software</returns>
        Task<OperationEntity[]> GetOperations(IFileSystemContext context);
    }
}
