/*
 * Callbacks a command uses to show prompts and progress and to report whether abort and undo are
 * available.
 */
namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    public interface ICommandConfig
    {
        void Prompt(string[] tips, params int[] highlightIndexes);

        void ReportAbortState(bool canAbort);

        void ReportProgress(int progress, string message);

        void ReportUndoSate(bool canUndo);
    }
}
