using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Utils;
using Braletor.Galrovio.Revit.SelectionFilters;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    internal partial class BeamFollowPlateCommand
    {
        /// <summary>
        /// Picks beams and plates one at a time into the cache until it holds a group of one kind
        /// followed by an element of the other kind, then gives the context of the cached elements.
        /// What stays cached after a follow decides what the next round reuses: the plates in
        /// one-by-one mode (the followed beams are gone), the new beams in multiple-beams mode.
        /// </summary>
        private void Select(out BeamFollowPlateCommandContext context)
        {
            var plates = string.Join("、", SupportedPlatesExtensions.AsEnumerableStrings());
            var tips = Options.SelectionMode == SelectionMode.MultipleBeams
                ? new[] { "请选择梁（可多选，再次点选取消）", $"再选择{plates}，梁随之对齐" }
                : new[] { $"请选择{plates}（可多选，再次点选取消）", "再逐个选择梁，梁随之对齐" };
            var filter = new DelegateElementSelectionFilter(element => Options.CanSelect(element));
            List<Element> selected;
            do
            {
                var cached = BeamsPlatesCacheUtil.GetAllElements();
                // The second tip is lit once the first group holds something.
                CommandConfig.Prompt(tips, cached.Any() ? 1 : 0);
                CommandConfig.ReportAbortState(cached.Any());
                var reference = Selection.PickObject(ObjectType.Element, filter, tips[cached.Any() ? 1 : 0]);
                BeamsPlatesCacheUtil.TryCache(ActiveDocument.GetElement(reference));
                selected = BeamsPlatesCacheUtil.GetAllElements();
                context = new BeamFollowPlateCommandContext(Options, selected);
                OnSelectionChanged(context.SelectionCount);
            } while (!BeamFollowPlateUtils.MayDoFollow(selected));
        }
    }
}
