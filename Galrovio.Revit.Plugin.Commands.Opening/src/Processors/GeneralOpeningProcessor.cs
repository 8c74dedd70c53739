using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.EventArguments;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Settings;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    /// <summary>
    /// The driver of the opening command: picks runs and hosts into the context, then makes an
    /// opening where each picked run crosses each picked host.
    /// </summary>
    internal class GeneralOpeningProcessor : RevitContextObject, IGeneralOpeningProcessor
    {
        /// <summary>
        /// Set by Prepare: a restart that kept a first group of buildings (the switch button) with the
        /// linked option on turns to picking runs in the linked model, and the next switch turns back.
        /// </summary>
        private bool _isSelectingLinkedElements;

        private IOpeningCutter _openingCutter;
        private IOpeningDataFactory _openingDataFactory;

        public event EventHandler<string> LinkedModelSelected;

        public event EventHandler<int> LinkedSelectionChanged;

        public event EventHandler<PromptEventArgs> PromptChanged;

        public event EventHandler<int> SelectionChanged;

        private IOpeningCutter OpeningCutter => _openingCutter ?? (_openingCutter = Container.GetService<IOpeningCutter>());

        private IOpeningDataFactory OpeningDataFactory => _openingDataFactory ?? (_openingDataFactory = Container.GetService<IOpeningDataFactory>());

        public bool AbortOut(OpeningCommandContext commandContext)
        {
            return CompleteOut(commandContext);
        }

        public bool CanProcessOpening(OpeningCommandContext commandContext)
        {
            // Nothing can be picked while no building component or no MEP curve type is enabled.
            return ActiveUIDocument != null &&
                   commandContext.Options.EnabledBuildingComponents().Any() &&
                   commandContext.Options.EnabledMEPCurveTypes().Any();
        }

        public bool CompleteOut(OpeningCommandContext commandContext)
        {
            commandContext.DimLightFirstGroup();
            commandContext.ClearSelection();
            commandContext.RevitLinkInstance = null;
            _isSelectingLinkedElements = false;
            OnPromptChanged("操作: 请", "点选", "管线，或建筑构件");
            return true;
        }

        public bool Prepare(OpeningCommandContext commandContext)
        {
            _isSelectingLinkedElements = commandContext.Options.LinkedRevitOptionModel.IsEnabled &&
                                         commandContext.IsBuildingsFirst && !_isSelectingLinkedElements;
            // A kept selection is shown again where the view was.
            commandContext.HighlightFirstGroup();
            commandContext.RestoreView();
            return true;
        }

        public bool ProcessOpening(OpeningCommandContext commandContext)
        {
            var options = commandContext.Options;
            var passingCurves = commandContext.PickedMEPCurves.ToList();
            // A host in a linked model cannot be cut.
            foreach (var building in commandContext.PickedBuildings.Where(building => !building.IsLinked).ToList())
            {
                var hostingElement = building.Element;
                var crossingCurves = passingCurves.Where(curve => IsPassingThrough(hostingElement, curve)).ToList();
                if (!crossingCurves.Any())
                {
                    continue;
                }

                var openingDatas = options.OpeningAsCluster
                    ? new List<IOpeningData>
                    {
                        OpeningDataFactory.CreateOpeningData(hostingElement, crossingCurves, options.ClusterOpeningSettings, options.GeneralOpeningSettings)
                    }
                    : crossingCurves.Select(curve => OpeningDataFactory.CreateOpeningData(hostingElement, curve, GetOpeningSettings(options, curve), options.GeneralOpeningSettings)).ToList();

                foreach (var openingData in openingDatas.Where(openingData => openingData != null))
                {
                    if (OpeningCutter.CanCreateOpening(hostingElement, openingData))
                    {
                        OpeningCutter.CreateOpening(hostingElement, openingData);
                    }
                }
            }

            return true;
        }

        public OpeningSelectionResults Select(OpeningCommandContext commandContext)
        {
            if (_isSelectingLinkedElements)
            {
                return SelectLinkedElements(commandContext);
            }

            var options = commandContext.Options;
            var prompt = commandContext.IsFirstGroupEmpty
                ? new[] { "操作: 请", "点选", "管线，或建筑构件" }
                : commandContext.IsMEPCurvesFirst
                    ? new[] { "操作: 请", "继续点选", "管线", "，或点选建筑构件以开洞" }
                    : new[] { "操作: 请", "继续点选", "建筑构件", "，或点选管线以开洞" };
            OnPromptChanged(prompt);

            var reference = ActiveUIDocument.Selection.PickObject(ObjectType.Element,
                new OpeningSelectionFilter(options.EnabledMEPCurveTypes(), options.EnabledBuildingComponents()), string.Concat(prompt));
            var result = commandContext.AddToGroup(ActiveDocument.GetElement(reference));
            OnSelectionChanged(commandContext.TotalCount);
            return result;
        }

        /// <summary>
        /// Picks several elements of the other kind than the first group in one linked model; they
        /// replace the second group.
        /// </summary>
        private OpeningSelectionResults SelectLinkedElements(OpeningCommandContext commandContext)
        {
            var options = commandContext.Options;
            var filter = commandContext.IsBuildingsFirst
                ? new OpeningSelectionFilter(options.EnabledMEPCurveTypes(), null, ActiveDocument)
                : new OpeningSelectionFilter(null, options.EnabledBuildingComponents(), ActiveDocument);
            var prompt = new[] { "操作: 请", "选择", commandContext.IsBuildingsFirst ? "链接模型中的管线" : "链接模型中的建筑构件", "，然后点击完成" };
            OnPromptChanged(prompt);

            var references = ActiveUIDocument.Selection.PickObjects(ObjectType.LinkedElement, filter, string.Concat(prompt));
            // One pass takes the elements of one link instance, that of the first pick.
            var revitLinkInstance = references.Select(reference => ActiveDocument.GetElement(reference.ElementId) as RevitLinkInstance)
                .FirstOrDefault(instance => instance != null);
            if (revitLinkInstance == null)
            {
                return OpeningSelectionResults.Continue;
            }

            var linkDocument = revitLinkInstance.GetLinkDocument();
            var elements = references.Where(reference => reference.ElementId.IntegerValue == revitLinkInstance.Id.IntegerValue)
                .Select(reference => linkDocument.GetElement(reference.LinkedElementId))
                .Where(element => element != null).ToList();

            commandContext.RevitLinkInstance = revitLinkInstance;
            OnLinkedModelSelected(linkDocument.Title);
            OnLinkedSelectionChanged(elements.Count);
            commandContext.UpdateSecondGroup(elements, revitLinkInstance);
            OnSelectionChanged(commandContext.TotalCount);

            return commandContext.CanCreateOpening ? OpeningSelectionResults.Proceed : OpeningSelectionResults.Continue;
        }

        private static MEPCurveOpeningSettings GetOpeningSettings(OpeningCommandOptions options, GenericMEPCurve curve)
        {
            switch (curve)
            {
                case GenericPipe _:
                    return options.PipeOpeningSettings;
                case GenericDuct _:
                    return options.DuctOpeningSettings;
                case GenericCableTray _:
                    return options.CableTrayOpeningSettings;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The same test as the context's: a ray along the run hits the host within the run.
        /// </summary>
        private bool IsPassingThrough(Element hostingElement, GenericMEPCurve curve)
        {
            var intersector = new ReferenceIntersector(hostingElement.Id, FindReferenceTarget.Element, ActiveDocument.GetView3D());
            var curveLine = curve.GlobalBaseLine;
            return intersector.Find(curveLine.GetEndPoint(0), curveLine.Direction)?
                .Any(intersection => curveLine.ContainsPoint(intersection.GetReference().GlobalPoint, true, true)) ?? false;
        }

        private void OnLinkedModelSelected(string linkedModelName)
        {
            LinkedModelSelected?.Invoke(this, linkedModelName);
        }

        private void OnLinkedSelectionChanged(int linkedSelectionCount)
        {
            LinkedSelectionChanged?.Invoke(this, linkedSelectionCount);
        }

        private void OnPromptChanged(params string[] tips)
        {
            var promptEventArgs = new PromptEventArgs();
            promptEventArgs.SetTips(tips);
            PromptChanged?.Invoke(this, promptEventArgs);
        }

        private void OnSelectionChanged(int selectionCount)
        {
            SelectionChanged?.Invoke(this, selectionCount);
        }
    }
}
