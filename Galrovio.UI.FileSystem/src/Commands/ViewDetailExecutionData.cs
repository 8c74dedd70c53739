/*
 * Execution data carrying one file system item, whose setter is internal to this assembly.
 */
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem.Commands
{
    public class ViewDetailExecutionData : ExecutionData
    {
        public FileSystemItem Item { get; internal set; }
    }
}
