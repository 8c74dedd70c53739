using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Contexts {
    /// <summary>
    /// A context of Opening command.
    /// </summary>
    public class OpeningCommandContext : RevitContextObject {
        /// <summary>
        /// Static like the group fields, so the link instance, picks and cached corners are shared
        /// by every context instance and outlive any single one.
        /// </summary>
        private static RevitLinkInstance _internalRevitLinkInstance;

        /// <summary>
        /// Contains all selected elements of the first group.
        /// </summary>
        private static readonly Dictionary<GenericElementId, OverrideGraphicSettings> _firstGroup =
            new Dictionary<GenericElementId, OverrideGraphicSettings>();

        /// <summary>
        /// Contains all temporarily saved references.
        /// </summary>
        private static readonly List<Reference> _firstGroupReferences = new List<Reference>();

        /// <summary>
        /// Contains all selected elements of the second group.
        /// </summary>
        private static readonly Dictionary<GenericElementId, OverrideGraphicSettings> _secondGroup =
            new Dictionary<GenericElementId, OverrideGraphicSettings>();

        /// <summary>
        /// Null after ClearViewCache or RestoreView. RestoreView does nothing until CacheView
        /// stores corners again.
        /// </summary>
        private static List<XYZ> _lastViewCorners = new List<XYZ>();
        private Color _highlightColor;
        private ElementId _highlightFillPatternId;
        private OpeningCommandOptions _options;

        /// <summary>
        /// Options may be null here. The Options property then creates a default instance on first
        /// read.
        /// </summary>
        public OpeningCommandContext(OpeningCommandOptions options) {
            _options = options;
        }

        /// <summary>
        /// A count of all selected buildings.
        /// </summary>
        public Int32 BuildingsCount => this.PickedBuildings?.Count() ?? 0;

        /// <summary>
        /// Whether any picked mep curve passes through any picked building.
        /// </summary>
        public Boolean CanCreateOpening => this.PickedBuildings.Any(hostingElement => {
            // Only the host's own id is targeted, so other elements lying on the ray are ignored.
            var intersector = new ReferenceIntersector(hostingElement.Element.Id,
                FindReferenceTarget.Element, this.ActiveDocument.GetView3D());

            // Runs are tested one by one, and the first crossing that is found ends the search for
            // this host.
            return this.PickedMEPCurves.Any(mep => {
                var curveLine = mep.GlobalBaseLine;

                // Find casts an unbounded ray from the start point, so hits past the run's end
                // must be filtered by ContainsPoint. A null result counts as no hit.
                return intersector.Find(curveLine.GetEndPoint(0), curveLine.Direction)?
                    .Any(intersection =>
                        curveLine.ContainsPoint(intersection.GetReference().GlobalPoint, true, true)) ?? false;
            });
        });

        /// <summary>
        /// A count of selected elements in the first group.
        /// </summary>
        public Int32 FirstGroupCount => _firstGroup?.Count ?? 0;

        /// <summary>
        /// A list of ids of selected elements in the first group.
        /// </summary>
        public IEnumerable<GenericElementId> FirstGroupElementIds => _firstGroup.Keys;

        /// <summary>
        /// A list of selected elements in the first group.
        /// </summary>
        public IEnumerable<GenericElement> FirstGroupElements =>
            this.FirstGroupElementIds.Select(id => id.GetElement(this.ActiveDocument));

        /// <summary>
        /// The element stored in 1st group.
        /// </summary>
        public GenericElement FirstGroupFirstElement {
            // An empty group gives null here, which makes IsBuildingsFirst and IsMEPCurvesFirst
            // both false.
            get { return this.FirstGroupElementIds.FirstOrDefault()?.GetElement(this.ActiveDocument); }
        }

        /// <summary>
        /// Whether the first group belongs to buildings.
        /// </summary>
        public Boolean IsBuildingsFirst
            =>
                this.FirstGroupFirstElement?.Element?.BelongTo(this.Options.EnabledBuildingComponents()) ?? false;

        /// <summary>
        /// The group is emptied by ClearSelection or when its only element is toggled off.
        /// </summary>
        public Boolean IsFirstGroupEmpty => !_firstGroup.Any();

        /// <summary>
        /// Whether the first group belongs to mep curves.
        /// </summary>
        public Boolean IsMEPCurvesFirst
            =>
                this.FirstGroupFirstElement?.Element?.BelongTo(this.Options.EnabledMEPCurveTypes()) ?? false;

        public Boolean IsSecondGroupEmpty => !_secondGroup.Any();

        /// <summary>
        /// A count of all selected mep curves.
        /// </summary>
        public Int32 MEPCurvesCount => this.PickedMEPCurves?.Count() ?? 0;

        /// <summary>
        /// An option item.
        /// </summary>
        public OpeningCommandOptions Options => _options ?? (_options = new OpeningCommandOptions());

        /// <summary>
        /// If the first group is not buildings, the second group is taken as buildings. That
        /// includes an empty first group.
        /// </summary>
        public IEnumerable<GenericElement> PickedBuildings => this.IsBuildingsFirst
            ? this.FirstGroupElements
            : this.SecondGroupElements;

        /// <summary>
        /// Cast is deferred, so a non-curve element throws InvalidCastException only when this is
        /// enumerated. With an empty first group, both Picked* properties read the second group.
        /// </summary>
        public IEnumerable<GenericMEPCurve> PickedMEPCurves => this.IsMEPCurvesFirst
            ? this.FirstGroupElements.Cast<GenericMEPCurve>()
            : this.SecondGroupElements.Cast<GenericMEPCurve>();

        /// <summary>
        /// A copy, so callers cannot change the stored references.
        /// </summary>
        public IEnumerable<Reference> PreSelection => new List<Reference>(_firstGroupReferences);

        /// <summary>
        /// Null when no link instance is set.
        /// </summary>
        public Document RevitLinkDocument => this.RevitLinkInstance?.GetLinkDocument();

        /// <summary>
        /// Indicating a revit linked instance is being selected.
        /// </summary>
        public RevitLinkInstance RevitLinkInstance {
            // Backed by a static field, so a value set through one context is seen by all of them.
            get { return _internalRevitLinkInstance; }
            set { _internalRevitLinkInstance = value; }
        }

        /// <summary>
        /// A count of selected elements in the 2nd group.
        /// </summary>
        public Int32 SecondGroupCount => _secondGroup?.Count ?? 0;

        /// <summary>
        /// A list of ids of selected elements in the 2nd group.
        /// </summary>
        public IEnumerable<GenericElementId> SecondGroupElementIds => _secondGroup.Keys;

        /// <summary>
        /// A list of selected elements in the 2nd group.
        /// </summary>
        public IEnumerable<GenericElement> SecondGroupElements =>
            this.SecondGroupElementIds.Select(id => id.GetElement(this.ActiveDocument));

        /// <summary>
        /// The element stored in 2nd group.
        /// </summary>
        public GenericElement SecondGroupFirstElement {
            get { return this.SecondGroupElementIds.FirstOrDefault()?.GetElement(this.ActiveDocument); }
        }

        /// <summary>
        /// The nums of whole selected elements.
        /// </summary>
        public Int32 TotalCount => this.FirstGroupCount + this.SecondGroupCount;

        /// <summary>
        /// The color for highlighting.
        /// </summary>
        private Color HighlightColor => _highlightColor ?? (_highlightColor = new Color(0, 0, 255));

        /// <summary>
        /// The fill-pattern id for highlighting.
        /// </summary>
        private ElementId HighlightFillPatternId => _highlightFillPatternId ?? (_highlightFillPatternId =
            new FilteredElementCollector(this.ActiveDocument).OfClass(typeof(FillPatternElement))
                .First(e => e is FillPatternElement && ((FillPatternElement) e).GetFillPattern().IsSolidFill).Id);

        /// <summary>
        /// Add the specified element to the group.
        /// </summary>
        /// <param name="element">The element to be added.</param>
        /// <returns>Whether to continue step 1.</returns>
        public OpeningSelectionResults AddToGroup(Element element,
            RevitLinkInstance revitLinkInstance = null) {
            // Decides which group takes the element. RollBack rejects the pick, Continue keeps
            // picking, and Proceed means an opening can be made.
            try {
                // The first group takes the element while it is empty, or while the second group
                // is empty and the element is of the first group's kind. Picking the same element
                // again here toggles it off.
                if (IsFirstGroupEmpty || (IsSecondGroupEmpty && BelongToFirstGroup(element))) {
                    // With the linked option enabled, a linked element cannot start or extend the
                    // first group.
                    if (this.Options.LinkedRevitOptionModel.IsEnabled && revitLinkInstance != null) {
                        return OpeningSelectionResults.RollBack;
                    }

                    AddToFirstGroup(element, revitLinkInstance);

                    return OpeningSelectionResults.Continue;
                }

                // The second group is already filled and this element is of the first group's
                // kind.
                if (BelongToFirstGroup(element)) {
                    if (!Options.LinkedRevitOptionModel.IsEnabled &&
                        _firstGroup.Keys.All(id =>
                            id != new GenericElementId(element.Id, revitLinkInstance?.Id))) {
                        // Overrides are restored before ClearSelection, because they are read from
                        // the settings saved in _firstGroup.
                        DimLightFirstGroup();
                        ClearSelection();
                        // This restarts both groups with this element as the only first-group
                        // member.
                        AddToFirstGroup(element, revitLinkInstance);

                        return OpeningSelectionResults.Continue;
                    }

                    // Also reached when the element is already in the first group, so a pick there
                    // never toggles.
                    return OpeningSelectionResults.RollBack;
                }

                // Any element of another kind replaces the second group's content.
                AddToSecondGroup(element, revitLinkInstance);

                // Proceed only when some picked run actually crosses some picked host.
                return CanCreateOpening ? OpeningSelectionResults.Proceed : OpeningSelectionResults.Continue;
            } catch (Exception exception) {
                Error(exception);

                // Logged and rethrown, so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// References only accumulate, and this class never clears them.
        /// </summary>
        public void AddToPreSelection(Reference reference) {
            try {
                _firstGroupReferences.Add(reference);
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Caching the current view.
        /// </summary>
        public void CacheView() {
            // Errors are logged and swallowed. The cache keeps its old value if the active view is
            // not open as a UI view.
            try {
                var currentView = ActiveUIDocument.GetOpenUIViews()
                    .FirstOrDefault(uv => uv.ViewId.Equals(ActiveUIDocument.ActiveView.Id));
                if (currentView != null) {
                    _lastViewCorners = new List<XYZ>(currentView.GetZoomCorners());
                }
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Clear the elements order.
        /// </summary>
        public void ClearSelection() {
            // Overrides are not restored here. Callers that need it call DimLightFirstGroup first.
            try {
                _firstGroup.Clear();
                _secondGroup.Clear();
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Clear cached view.
        /// </summary>
        public void ClearViewCache() {
            try {
                _lastViewCorners = null;
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Cancel highlighted view.
        /// </summary>
        public void DimLight(GenericElementId targetId) {
            try {
                // Only first-group elements from the host document carry highlight overrides.
                // Linked ones are never highlighted.
                if (_firstGroup.Keys.Any(id => id == targetId) && !targetId.IsLinked) {
                    // Restores the graphics that were saved when the element was added.
                    targetId.GetElement(ActiveDocument).Element.SetOverrides(_firstGroup[targetId]);

                    ActiveUIDocument.RefreshActiveView();
                }
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Cancel highlighted view.
        /// </summary>
        public void DimLightFirstGroup() {
            try {
                // Iterates over a copy of the keys.
                _firstGroup.Keys.ToList().ForEach(id => {
                    if (!id.IsLinked) {
                        var element = id.GetElement(this.ActiveDocument).Element;
                        // The element may have been deleted or invalidated since it was picked.
                        if (element != null && element.IsValidObject) {
                            element.SetOverrides(_firstGroup[id]);
                        }
                    }
                });

                ActiveUIDocument.RefreshActiveView();
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Highlight the selected view.
        /// </summary>
        public void HighlightFirstGroup() {
            try {
                _firstGroup.Keys.ToList().ForEach(id => {
                    if (!id.IsLinked) {
                        // Testified exception occur on performing [this] statement:
                        // document needs re-generated intermittently, which causes the exception if elements was selected;
                        // ad hoc solution by refreshing the elements after side change.
                        var element = id.GetElement(this.ActiveDocument).Element;
                        if (element != null && element.IsValidObject) {
                            // Starts from the view's current overrides, so settings not changed
                            // here are kept. Surface transparency is set to 50.
                            element.SetOverrides(
                                    this.ActiveDocument.ActiveView.GetElementOverrides(element.Id)
                                        .SetSurfaceTransparency(50)
                                        .SetFillColor(this.HighlightColor)
                                        .SetFillPatternId(this.HighlightFillPatternId)
                                        .SetProjectionLineColor(this.HighlightColor)
                                );
                        }
                    }
                });

                ActiveUIDocument.RefreshActiveView();
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Restore the last cached view.
        /// </summary>
        public void RestoreView() {
            try {
                // Restoring is one-shot. The corners are dropped once they have been applied.
                if (_lastViewCorners != null) {
                    ActiveUIDocument.Zoom(_lastViewCorners);
                    _lastViewCorners = null;
                    ActiveUIDocument.RefreshActiveView();
                }
            } catch (Exception exception) {
                Error(exception);
            }
        }

        /// <summary>
        /// Update the second group with specific buildings.
        /// </summary>
        /// <param name="elements">A list of buildings to be updated.</param>
        public void UpdateSecondGroup(IList<Element> elements, RevitLinkInstance revitLinkInstance) {
            // Elements of the first group's kind are dropped. A null or fully filtered list leaves
            // the second group unchanged.
            var bldgs = elements?.Where(e => !BelongToFirstGroup(e)).ToList();
            if (bldgs == null || !bldgs.Any()) {
                return;
            }

            try {
                // Replaces the whole group. A duplicate element id in the input makes Add throw,
                // and the exception is rethrown.
                _secondGroup.Clear();
                bldgs.ForEach(e => {
                    var id = new GenericElementId(e.Id, revitLinkInstance?.Id);
                    _secondGroup.Add(id, e.GetOverrides());
                });
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Whether the specified element belongs to the first group.
        /// </summary>
        /// <param name="element">The element to be checked.</param>
        /// <returns>Whether the element given belongs to the first group.</returns>
        protected Boolean BelongToFirstGroup(Element element) {
            try {
                // False for every element while the first group is empty, because both kind flags
                // are then false.
                return (IsMEPCurvesFirst && element.BelongTo(this.Options.EnabledMEPCurveTypes())) ||
                       (IsBuildingsFirst && element.BelongTo(this.Options.EnabledBuildingComponents()));
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Add the specified element to the first group.
        /// </summary>
        /// <param name="element">The element to be added.</param>
        private void AddToFirstGroup(Element element, RevitLinkInstance revitLinkInstance) {
            try {
                var newId = new GenericElementId(element.Id, revitLinkInstance?.Id);

                // Adding an element that is already present toggles it off.
                if (_firstGroup.Keys.All(id => id != newId)) {
                    _firstGroup.Add(newId, element.GetOverrides());
                    Highlight(element, revitLinkInstance);
                } else {
                    // Must run before Remove, since DimLight reads the saved overrides from the
                    // group.
                    DimLight(newId);
                    _firstGroup.Remove(newId);
                }
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Add the specified element to the second group.
        /// </summary>
        /// <param name="element">The element to be added.</param>
        private void AddToSecondGroup(Element element, RevitLinkInstance revitLinkInstance = null) {
            try {
                var newId = new GenericElementId(element.Id, revitLinkInstance?.Id);

                // This path keeps at most one element. Re-picking the current element leaves it in
                // place.
                if (_secondGroup.Keys.All(id => id != newId)) {
                    _secondGroup.Clear();
                    _secondGroup.Add(newId, element.GetOverrides());
                }
            } catch (Exception exception) {
                Error(exception);

                throw;
            }
        }

        /// <summary>
        /// Highlight the specified element on the active view.
        /// </summary>
        /// <param name="element">The element to be highlighted.</param>
        private void Highlight(Element element, RevitLinkInstance revitLinkInstance = null) {
            try {
                // Linked elements get no override and only join the group.
                if (revitLinkInstance == null) {
                    var overrideGraphicSettings = element.Document.ActiveView?
                        .GetElementOverrides(element.Id)
                        .SetSurfaceTransparency(50)
                        .SetFillColor(HighlightColor)
                        .SetFillPatternId(HighlightFillPatternId)
                        .SetProjectionLineColor(HighlightColor);

                    element.SetOverrides(overrideGraphicSettings);

                    ActiveUIDocument.RefreshActiveView();
                }
            } catch (Exception exception) {
                Error(exception);
            }
        }
    }
}
