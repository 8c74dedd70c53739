/*
 * Supplies the operations for a file item: a single OpenFile entry sized 100 by 24, built through
 * the base cache. Its constructor registers OpenFile again on the shared provider, replacing the
 * factory and cached command that key already had.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Commands;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    internal class FileDefaultOperationService : BaseOperationService
    {
        public FileDefaultOperationService(ICommandProvider provider) : base(provider)
        {
            provider.RegisterCommand<OpenFileFileSystemCommand>(PredefinedCommands.OpenFile);
        }

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // Completes at once; each call returns a new array that holds the same cached entity,
            // with its size and header reapplied.
            return Task.FromResult(new[]
                                   {
                                       GetOperation(PredefinedCommands.OpenFile, operation =>
                                       {
                                           operation.Width = 100;
                                           operation.Height = 24;
                                       }),
                                   });
        }
    }
}
