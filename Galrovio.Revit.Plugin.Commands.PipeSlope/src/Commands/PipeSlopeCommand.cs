/*
 * Lets the user pick a pipe and then a second point on the same pipe, builds a graph of connected
 * pipes from the chosen end, and re-slopes every pipe in that graph. Select fills the shared
 * properties PickedReference, DirectionReference, GraphPoint and PipeGraph. SetSlope and
 * RefreshPipes only read them, so Select must run first; DoJob keeps that order. SetSlope rewrites
 * each pipe's base line so its height accumulates along the graph. RefreshPipes then moves the
 * affected elements up and back down by 1 mm, with one connector detached during the moves.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Exceptions;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Views;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Braletor.Galrovio.Revit.SelectionFilters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class PipeSlopeCommand : GalrovioRevitCommand, IUIConfig<PipeSlopeOptions>
    {
        /// <summary>
        /// Static, so every instance of the command in the process shares one options object,
        /// created lazily by Options on first use.
        /// </summary>
        private static PipeSlopeOptions _options;

        /// <summary>
        /// 方向参照
        /// </summary>
        private Reference DirectionReference { get; set; }

        /// <summary>
        /// 起始点
        /// </summary>
        private XYZ GraphPoint { get; set; }

        /// <summary>
        /// 命令配置
        /// </summary>
        private PipeSlopeOptions Options => _options ?? (_options = new PipeSlopeOptions());

        /// <summary>
        /// 拾取水管参照
        /// </summary>
        private Reference PickedReference { get; set; }

        /// <summary>
        /// 管道图
        /// </summary>
        private MEPCurveGraphNode<Pipe> PipeGraph { get; set; }

        /// <summary>
        /// Returns the shared instance rather than a copy, so changes made through it are the
        /// values SetSlope later reads.
        /// </summary>
        public PipeSlopeOptions GetOptions()
        {
            return Options;
        }

        /// <summary>
        /// Keeps X and Y and replaces only the elevation; SetSlope uses it to flatten both pipe
        /// ends to one height, so their distance is the plan length.
        /// </summary>
        private static XYZ ChangeZ(XYZ point, double z)
        {
            return new XYZ(point.X, point.Y, z);
        }

        public override string GetName() => "管道放坡";

        [TaskDialogTranslationExceptionHandler(typeof(ArgumentException), "已添加了具有相同键的项。", "存在闭合环路，请修改后重试")]
        [TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException), "The active view is non-graphical and does not support capture of the focus for pick operations.", "当前视图不支持此操作", Restart = false)]
        public void Select()
        {
            // OnSelectionChanged is raised with 0, 1 and 2 as each pick stage begins and ends.
            try
            {
                OnSelectionChanged(0);

                Selection selection = UIApp.ActiveUIDocument.Selection;

                PickedReference = selection.PickObject(ObjectType.PointOnElement, PredefinedSelectionFilters.PipeSelectionFilter, "请选择水管");
                if(ActiveDocument.GetElement(PickedReference) is Pipe pickedPipe)
                {
                    //获取初始直线并求垂点
                    Line pickedPipeLine = pickedPipe.GetBaseCurve<Line>();
                    // Projecting the clicked point onto the pipe's axis gives the reference point
                    // from which both direction vectors below are measured.
                    XYZ graphLastPoint = pickedPipeLine.Project(PickedReference.GlobalPoint).XYZPoint;

                    OnSelectionChanged(1);

                    //获取另外一点
                    DirectionReference = selection.PickObject(ObjectType.PointOnElement, new DelegateElementSelectionFilter(e => e is Pipe p && p.Id == pickedPipe.Id), "请选择方向");
                    // The filter above admits only the first pipe, so anotherPipe is that same
                    // pipe, clicked a second time.
                    if (!(ActiveDocument.GetElement(DirectionReference) is Pipe anotherPipe)) return;
                    XYZ anotherPoint = anotherPipe.GetBaseCurve<Line>().Project(DirectionReference.GlobalPoint).XYZPoint;

                    OnSelectionChanged(2);

                    //两端点
                    XYZ p0 = pickedPipeLine.GetEndPoint(0);
                    XYZ p1 = pickedPipeLine.GetEndPoint(1);

                    //算出向量找出起始点
                    XYZ d0 = (p0 - graphLastPoint).Normalize();
                    XYZ d1 = (anotherPoint - graphLastPoint).Normalize();
                    // Example: the line runs from p0 (0,0,0) to p1 (10,0,0), the first click
                    // projects to x=4 and the second to x=2; d0 and d1 are both (-1,0,0), so
                    // GraphPoint is p0, the end the user pointed toward.
                    GraphPoint = d0.IsAlmostEqualTo(d1) ? p0 : p1;

                    //生成管道图
                    PipeGraph = pickedPipe.GetConnectedCurveGraph(GraphPoint, new SearchConnectedMEPCurveOptions<Pipe>
                    {
                        Recursive = true,
                        EndCondition = (curve, curves) =>
                        {
                            // With no previous pipe (curves null or empty), the condition is
                            // false.
                            Pipe pipeAfter = curves?.FirstOrDefault();
                            // The search leaves out a pipe whose slope is over 1, and goes no
                            // further than a pipe (curves.First(), the one it was reached from)
                            // that connects to anything other than a pipe fitting or accessory.
                            return pipeAfter != null && (curve.GetSlope(true) > 1 || pipeAfter.GetPhysicalConnectors().Where(connector => connector.IsConnected).Select(connector => connector.GetCoupledConnector()).Where(connector => connector?.Owner != null).Select(connector => connector.Owner).Any(owner => !ValidInstanceCategories.Contains((BuiltInCategory)owner.Category.Id.IntegerValue)));
                        }
                    });
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Clears any selection left by the pick prompts when the command is cancelled.
        /// </summary>
        protected override void BeforeCancelled()
        {
            UIApp?.ActiveUIDocument?.Selection.ClearSelection();
        }

        protected override Window CreateUI() => new PipeSlopeView(this);

        /// <summary>
        /// Select and SetSlope run inside one job, so SetSlope always works on the graph Select
        /// just built. RefreshPipes runs as a second job afterwards and reads the same PipeGraph
        /// and GraphPoint.
        /// </summary>
        protected override void DoJob()
        {
            HandleJobWithTransaction(() =>
                                     {
                                         Select();
                                         SetSlope(); }, "水管放坡");
            HandleJobWithTransaction(RefreshPipes, "Refresh Pipes");
            StartCommand();
        }

        protected override object GetCommandOptions()
        {
            return new PipeSlopeCommandFeedbackOptions(Options);
        }

        /// <summary>
        /// Detaches the root pipe's connector at the end away from GraphPoint from whatever it is
        /// coupled to. It then collects the ids of every pipe in the graph, plus each family
        /// instance coupled to one of their connectors. It moves them all by +1 mm and then by -1
        /// mm, so positions end unchanged, and reconnects the connector.
        /// </summary>
        private void RefreshPipes()
        {
            Connector anotherConnector = PipeGraph.Curve.GetConnectorFarthestToPoint(GraphPoint);
            Connector localConnector = anotherConnector?.GetCoupledConnector();

            if (anotherConnector != null && localConnector != null)
            {
                anotherConnector.DisconnectFrom(localConnector);
            }

            HashSet<ElementId> elementIds = new HashSet<ElementId> { PipeGraph.Curve.Id };
            PipeGraph.BreadthFirstIterate((pipeNode, pipeNodes) =>
                                          {
                                              Pipe pipe = pipeNode.Curve;
                                              if (!elementIds.Contains(pipe.Id))
                                              {
                                                  elementIds.Add(pipe.Id);
                                              }
                                              pipe.GetPhysicalConnectors().ToList().ForEach(c =>
                                                                                            {
                                                                                                if (c.IsConnected)
                                                                                                {
                                                                                                    Connector coupledConnector = c.GetCoupledConnector();
                                                                                                    if (coupledConnector == null)
                                                                                                    {
                                                                                                        return;
                                                                                                    }
                                                                                                    // Only family instances, such as fittings and
                                                                                                    // accessories, are added alongside the pipes; other
                                                                                                    // connector owners are not moved.
                                                                                                    if (coupledConnector.Owner is FamilyInstance ownerFamilyInstance && !elementIds.Contains(ownerFamilyInstance.Id))
                                                                                                    {
                                                                                                        elementIds.Add(ownerFamilyInstance.Id);
                                                                                                    }
                                                                                                }
                                                                                            });
                                          });
            XYZ translation = new XYZ(0, 0, 1d.MillimeterToInternal());
            ElementTransformUtils.MoveElements(ActiveDocument, elementIds, translation);
            // The second move cancels the first, so the net effect is a move there and back with
            // no change in position.
            ElementTransformUtils.MoveElements(ActiveDocument, elementIds, -translation);

            if (anotherConnector != null && localConnector != null)
            {
                anotherConnector.ConnectTo(localConnector);
            }
        }

        [TaskDialogTranslationExceptionHandler(typeof(Exception), "Ring detected!", "存在闭合环路，请修改后重试")]
        [TaskDialogTranslationExceptionHandler(typeof(ArgumentException), "已添加了具有相同键的项。", "存在闭合环路，请修改后重试")]
        private void SetSlope()
        {
            try
            {
                // A node with any ring aborts the whole run before any pipe is changed.
                if (PipeGraph.DepthFirstSearchForFirstOccurrence(node => node.Rings.Any()) != null)
                {
                    throw new Exception("Ring detected!");
                }

                // The root pipe's connector farthest from GraphPoint is the starting point. Its
                // elevation becomes the base that every pipe end is first flattened to.
                XYZ beginPoint = PipeGraph.Curve.GetConnectorFarthestToPoint(GraphPoint).Origin;

                double baseOffset = beginPoint.Z;
                Dictionary<int, double> offsets = new Dictionary<int, double>();
                // Each node's parent is pipeNodes.First(); its accumulated offset must already be
                // in offsets, so parents have to be visited before children. The root has no
                // parent and starts from offset 0 and beginPoint.
                PipeGraph.DepthFirstIterate((pipeNode, pipeNodes) =>
                                            {
                                                Pipe currentPipe = pipeNode.Curve;
                                                XYZ currentPipeStartPoint = currentPipe.GetEndPoint(0);
                                                XYZ currentPipeEndPoint = currentPipe.GetEndPoint(1);
                                                Pipe previousPipe = pipeNodes.Count > 0 ? pipeNodes.First().Curve : null;
                                                XYZ previousPipeStartPoint = pipeNodes.Count > 0 ? previousPipe.GetEndPoint(0) : beginPoint;
                                                XYZ currentPipeStartPointAdjusted = ChangeZ(currentPipeStartPoint, baseOffset);
                                                XYZ currentPipeEndPointAdjusted = ChangeZ(currentPipeEndPoint, baseOffset);

                                                // Height is plan length times the provider's
                                                // percentage over 100. Example: a plan length of 20
                                                // at slope 2 gives 0.4. A child of length 10 at
                                                // slope 2 then reaches an accumulated offset of 0.6.
                                                double currentPipeHeight = currentPipeStartPointAdjusted.DistanceTo(currentPipeEndPointAdjusted) * Options.PipeSlopeValueProvider.GetSlope(currentPipe, Options.SlopeDirection) / 100;

                                                double previousPipeYBaseOffset = pipeNodes.Count > 0 ? offsets[pipeNodes.First().Id] : 0;
                                                double currentPipeYBaseOffset = previousPipeYBaseOffset + currentPipeHeight;
                                                // Dictionary.Add throws ArgumentException if the
                                                // same node Id is reached twice.
                                                offsets.Add(pipeNode.Id, currentPipeYBaseOffset);

                                                XYZ translation1Vector = XYZ.BasisZ * previousPipeYBaseOffset;
                                                XYZ translation2Vector = XYZ.BasisZ * currentPipeYBaseOffset;

                                                // The end of the current pipe nearest the parent's
                                                // start point (beginPoint for the root) keeps the
                                                // parent's offset. The other end gets the parent's
                                                // offset plus this pipe's height. In the example,
                                                // the child runs from base+0.4 to base+0.6.
                                                bool isSameDirection = previousPipeStartPoint.Nearest(currentPipeStartPoint, currentPipeEndPoint).IsAlmostEqualTo(currentPipeEndPoint);
                                                Line updatedLine = Line.CreateBound(isSameDirection ? currentPipeStartPointAdjusted + translation2Vector : currentPipeStartPointAdjusted + translation1Vector, isSameDirection ? currentPipeEndPointAdjusted + translation1Vector : currentPipeEndPointAdjusted + translation2Vector);

                                                currentPipe.SetBaseLine(updatedLine);
                                            });
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Owner categories a pipe may connect to without ending the graph search in Select. The
        /// owner's category id is cast to BuiltInCategory for the lookup.
        /// </summary>
        private HashSet<BuiltInCategory> ValidInstanceCategories { get; } = new HashSet<BuiltInCategory>
    {
        BuiltInCategory.OST_PipeFitting,
        BuiltInCategory.OST_PipeAccessory
    };
    }
}
