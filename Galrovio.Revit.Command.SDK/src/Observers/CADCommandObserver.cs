/*
 * Tracks commands by their runtime type so callers can ask whether any of them is running. A type
 * keeps only the most recent instance passed to Watch. Entries are never removed.
 */
using Braletor.Galrovio.Revit.Plugin.Commands;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Observers
{
    public class CADCommandObserver: ICADCommandObserver
    {
        private Dictionary<Type, GalrovioRevitCommand> CADCommands { get; } = 
            new Dictionary<Type, GalrovioRevitCommand>();

        public bool IsAnyCommandRunning()
        {
            // An empty dictionary returns false.
            return CADCommands.Any(cadCommandKeyValue => cadCommandKeyValue.Value.IsRunning);
        }

        public void Watch(GalrovioRevitCommand cadCommand)
        {
            // The key is the concrete runtime type, so two instances of one subclass share a
            // single slot.
            var cadCommandType = cadCommand.GetType();

            if (CADCommands.ContainsKey(cadCommandType))
            {
                // Watching a second instance of a type replaces the first.
                CADCommands[cadCommandType] = cadCommand;
            }
            else
            {
                CADCommands[cadCommandType] = cadCommand;
            }
        }
    }
}
