/*
 * Declares what the opening view can use from the command: three events for the chosen linked
 * model, the linked selection count and prompts, and two actions to finish a linked
 * multi-selection or switch selection mode.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Commands;
using Braletor.Galrovio.Revit.Plugin.Commands.EventArguments;
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    public interface IOpeningUIConfig
    {
        event EventHandler<string> LinkedModelSelected;

        event EventHandler<int> LinkedSelectionChanged;

        event EventHandler<PromptEventArgs> PromptChanged;

        void CompleteLinkedMultiSelection();

        void SwitchSelectionMode();

    }
}
