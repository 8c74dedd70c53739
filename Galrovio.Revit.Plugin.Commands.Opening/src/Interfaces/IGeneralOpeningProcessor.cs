/*
 * Declares the processor that OpeningCommand drives through one opening job. CanProcessOpening
 * gates the run, then Prepare runs, then Select repeats until it returns Proceed or RollBack.
 * After that come ProcessOpening and CompleteOut, or AbortOut on RollBack. Every step receives the
 * same OpeningCommandContext. The four events report prompts, the selection count, the linked
 * selection count and the chosen linked model name, and the command re-raises them to its view.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.EventArguments;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    /// <summary>
    /// Processes openings.
    /// </summary>
    internal interface IGeneralOpeningProcessor
    {
        event EventHandler<string> LinkedModelSelected;

        event EventHandler<int> LinkedSelectionChanged;

        event EventHandler<PromptEventArgs> PromptChanged;

        event EventHandler<int> SelectionChanged;


        bool AbortOut(OpeningCommandContext commandContext);

        bool CanProcessOpening(OpeningCommandContext commandContext);

        bool CompleteOut(OpeningCommandContext commandContext);

        bool Prepare(OpeningCommandContext commandContext);

        bool ProcessOpening(OpeningCommandContext commandContext);

        OpeningSelectionResults Select(OpeningCommandContext commandContext);
    }
}
