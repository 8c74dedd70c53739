/*
 * Contract the command drives in order: CanDoBreak gates the job, Select fills the context's picks
 * and raises SelectionChanged with an integer, and DoBreak performs the break.
 */
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Interfaces
{
    internal interface IMEPCurveBreakProcessor
    {
        event EventHandler<int> SelectionChanged;

        bool CanDoBreak(MEPCurveBreakContext context);

        void DoBreak(MEPCurveBreakContext context);

        void Select(MEPCurveBreakContext context);
    }
}
