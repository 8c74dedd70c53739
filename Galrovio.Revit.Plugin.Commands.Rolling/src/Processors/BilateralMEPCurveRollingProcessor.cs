/*
 * Raises a run of MEP curves between two picked points by the Offset option in Z, and joins the
 * raised run back to the parts left in place through elbows at the rolling angle. Select takes two
 * picks on one non-vertical curve network and raises SelectionChanged with the number of picks
 * made. CanDoRolling accepts only the bilateral rolling type, and DoRolling edits the model. When
 * both picks lie on the same curve, a raised copy spans a gap cut between them; otherwise the
 * connected run from the first curve to the second is found, branches leaving it are removed and
 * optionally queued, both curves are split at the picks, the run's root curve is moved, the cut
 * ends are reshaped and elbowed, and the queued branches are rebuilt. The context carries the
 * picks, options and curve graph between these calls.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Exceptions;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.SelectionFilters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    /// <summary>
    /// 处理双侧单管线翻弯的处理器。
    /// </summary>
    internal class BilateralMEPCurveRollingProcessor : RevitContextObject, IMEPCurveRollingProcessor
    {
        /// <summary>
        /// 返回该处理器能否进行翻弯操作。
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool CanDoRolling(MEPCurveRollingContext context)
        {
            // The processor is chosen by this option alone; the pick geometry is not checked here.
            return context.Options.RollingType == RollingBaseType.Bilateral;
        }

        /// <summary>
        /// 进行双侧单管线翻弯。
        /// </summary>
        /// <param name="context"></param>
        [TaskDialogTranslationExceptionHandler(typeof(Exception), "The reserved space is out of the curve.", "出现过短管线，请调整管线长度、位置或重新设置参数，然后重试")]
        public void DoRolling(MEPCurveRollingContext context)
        {
            // When the same curve is picked twice, the span between the picks is replaced by a
            // raised copy instead of moving existing curves.
            if (context.FirstCurve.Id == context.SecondCurve.Id)
            {
                try
                {
                    // 如果是在同一管线上，预保留长度取得较大的；使用自定义的管道连接类型连接作为辅助管线和管线本身分离后的两条管线。
                    var bridge = context.FirstCurve.Copy().SetBaseLine(Line.CreateBound(
                        context.FirstPoint.Add(context.Options.Offset * XYZ.BasisZ),
                        context.SecondPoint.Add(context.Options.Offset * XYZ.BasisZ)), false);

                    // The curve is cut at the midpoint with a gap of the pick distance plus 0.01.
                    // For example, picks 2.0 apart leave a 2.01 gap, so both remaining pieces stop
                    // just short of the bridge's end points.
                    var brokenCurves = context.FirstCurve.BreakAt(
                        (context.FirstPoint + context.SecondPoint) / 2,
                        new BreakMEPCurveOptions { SpaceReserved = context.FirstPoint.DistanceTo(context.SecondPoint) + 0.01 }, false);
                                                                                                                // 一定要多保留一点不然移动过程中会触发连接
                    var options = new MEPCurveConnectOptions { Angle = context.Options.RollingAngleRad, Elbow = context.Options.ElbowSymbol };
                    // Both remaining pieces are joined to the raised bridge through elbows at the
                    // rolling angle, which gives the two bends of a bilateral roll.
                    brokenCurves.Original.Connect(bridge, options, false);
                    brokenCurves.Created.Connect(bridge, options, false);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // The walk starts from one end of the first pick's line and stops where the slope
                // changes or at the second curve. The run must reach the second curve, so when it
                // does not, the search is repeated from the other end, and that end is kept as the
                // run's direction point.
                var firstCurveToGraphPoint = ((Curve)context.FirstLine).GetEndPoint(0);
                context.MEPCurveGraph = context.FirstCurve.GetConnectedCurveGraph(firstCurveToGraphPoint, new SearchConnectedMEPCurveOptions<MEPCurve>
                {
                    Recursive = true,
                    EndCondition = (curve, curves) => curves?.FirstOrDefault() is MEPCurve c && (!curve.IsSameSlopeWith(c) || c.Id == context.SecondCurve.Id)
                });

                if (!context.MEPCurveGraph.Contains(context.SecondCurve))
                {
                    firstCurveToGraphPoint = ((Curve)context.FirstLine).GetEndPoint(1);
                    context.MEPCurveGraph = context.FirstCurve.GetConnectedCurveGraph(firstCurveToGraphPoint, new SearchConnectedMEPCurveOptions<MEPCurve>
                    {
                        Recursive = true,
                        EndCondition = (curve, curves) => curves?.FirstOrDefault() is MEPCurve c && (!curve.IsSameSlopeWith(c) || c.Id == context.SecondCurve.Id)
                    });//获得管道图形的连接图
                }

                XYZ secondCurveToGraphPoint;                                    // 二次点选中的管道线的更远的连接点;用处是和管道图中正确的一根管道线计算

                // This is the connector whose coupled fitting also connects, through another of
                // its connectors, to a curve already in the graph, which makes it the end of the
                // second curve that faces the run. It is null when no such fitting exists.
                secondCurveToGraphPoint = context.SecondCurve.GetPhysicalConnectors().
                    FirstOrDefault(connector =>
                    {
                        var connectedConnector = connector.GetCoupledConnector();
                        if (connectedConnector?.Owner is FamilyInstance connectedInstance)
                        {
                            return connectedInstance.GetPhysicalConnectors(c => !c.IsEqualTo(connectedConnector)).Select(c => c.GetCoupledConnector()?.Owner).Where(e => e != null).Any(e =>
                                    e is MEPCurve c && context.MEPCurveGraph.Contains(c));
                        }

                        return false;
                    })?.Origin;

                // These hold the branch groups rebuilt at the end when Reconnect is set, and the
                // fittings inside the run whose deletion waits until after the move.
                var allCurvesToReconnect = new List<ConnectingCurves>();
                var connectorsInGraphToDelete = new List<FamilyInstance>();
                context.MEPCurveGraph.DepthFirstIterate((curveNode, curveNodes)
                    =>
                {
                    // For the root curve, the connector inspected is the one at the run's start.
                    // For any other curve it is the first connector whose directly connected
                    // curves include none of the nodes passed with it; a connector with no
                    // connected curves qualifies.
                    var connector = curveNode.Curve.Id == context.MEPCurveGraph.Curve.Id
                    ? curveNode.Curve.GetConnectorNearestToPoint(firstCurveToGraphPoint)
                    : curveNode.Curve.GetPhysicalConnectors().FirstOrDefault(candidate =>
                    {
                        var owningCurves = curveNode.Curve.GetConnectedCurves(
                            candidate.Origin, new SearchConnectedMEPCurveOptions<MEPCurve> { Recursive = false });

                        if (owningCurves == null)
                            return true;

                        return owningCurves.All(c => !curveNodes.Select(node => node.Curve.Id.IntegerValue)
                            .Contains(c.Id.IntegerValue));
                    });
                        // Curves at that connector that lie outside the graph are branches leaving
                        // the run. The second curve never contributes branches.
                        var neighbourCurves = curveNode.Curve.GetConnectedCurves(
                            connector?.Origin, new SearchConnectedMEPCurveOptions<MEPCurve> { Recursive = false })?.ToList();
                        var bridgeToReconnect = neighbourCurves?.
                            Where(curve => !context.MEPCurveGraph.Contains(curve) && curveNode.Curve.Id != context.SecondCurve.Id).ToList();

                        if (bridgeToReconnect != null && bridgeToReconnect.Count > 0)
                        {
                            var curvesToReconnect = new ConnectingCurves();
                            // dead_curves holds the run-side curves met at this joint plus the
                            // node's own curve, and its first two entries are recorded as group 1.
                            var dead_curves = neighbourCurves.Where(curve =>
                                context.MEPCurveGraph.Contains(curve) || curve.Id == context.SecondCurve.Id).ToList();
                            dead_curves.Add(curveNode.Curve);
                            curvesToReconnect.AddGroup(
                                    dead_curves.FirstOrDefault(),
                                    dead_curves.Skip(1).FirstOrDefault(), 1);
                            var bridgeRecorded = false;
                            bridgeToReconnect.ForEach(bridge =>
                            {
                                // On each branch, the connector not touching the node curve is its
                                // far end. The curves there, other than the branch itself, are
                                // recorded as group 0.
                                var ocnnector2 = bridge.
                                GetPhysicalConnectors().
                                FirstOrDefault(candidate => {
                                    var connectedCurves = bridge.GetConnectedCurves(
                                            candidate.Origin, new SearchConnectedMEPCurveOptions<MEPCurve> { Recursive = false });

                                    if (connectedCurves == null)
                                        return true;

                                    return connectedCurves.All(c => c.Id != curveNode.Curve.Id);
                                });
                                var bridgeOwingCurves = bridge.GetConnectedCurves(
                                            ocnnector2?.Origin, new SearchConnectedMEPCurveOptions<MEPCurve> { Recursive = false })?.ToList().
                                            Where(curve => curve.Id != bridge.Id).ToList();

                                if (bridgeOwingCurves != null && bridgeOwingCurves.Count > 0)
                                {
                                    curvesToReconnect.AddGroup(
                                    bridgeOwingCurves.FirstOrDefault(),
                                    bridgeOwingCurves.Skip(1).FirstOrDefault(), 0);
                                    var bridgeVector = bridge.GetBaseCurve<Line>().Direction;
                                    // The stored angle is the branch's tilt from horizontal. A
                                    // vertical branch gives |π/2 − 0| = π/2, one at 45° to Z gives
                                    // π/4, and a horizontal one gives 0.
                                    curvesToReconnect.Angle = Math.Abs(Math.PI / 2 - bridgeVector.AngleTo(XYZ.BasisZ));
                                    bridgeRecorded = true;
                                    var crossInstances = new List<FamilyInstance>();

                                    // The fittings chained from the branch's far end are deleted
                                    // together with the branch.
                                    this.GetConnectedInstances(bridge, ocnnector2?.Origin, crossInstances);
                                    crossInstances.ForEach(anotherInstance => anotherInstance.Delete());

                                    bridge.Delete();
                                }
                            });
                            if (bridgeRecorded)
                            {
                                var instances = new List<FamilyInstance>();
                                this.GetConnectedInstances(curveNode.Curve, connector?.Origin, instances);

                                // If dead_curves holds only the node's own curve, the joint
                                // fittings are deleted at once. When run curves also meet there,
                                // the fittings are kept until the run has moved.
                                if (dead_curves.Count == 1)
                                {
                                    instances.ForEach(targetInstance => targetInstance.Delete());
                                }
                                else
                                {
                                    connectorsInGraphToDelete.AddRange(instances);
                                }

                                if (context.Options.Reconnect)
                                {
                                    allCurvesToReconnect.Add(curvesToReconnect);
                                }
                            }
                        }
                    });

                // Both picked curves are split at the pick points with no gap, and the direction
                // points decide which piece faces the run.
                var brokenCurvesAtFirstPoint = context.FirstCurve.BreakAt(context.FirstPoint, new BreakMEPCurveOptions { SpaceReserved = 0, DirectionPoint = firstCurveToGraphPoint }, false);
                var brokenCurvesAtSecondPoint = context.SecondCurve.BreakAt(context.SecondPoint, new BreakMEPCurveOptions { SpaceReserved = 0, DirectionPoint = secondCurveToGraphPoint }, false);

                var stayingOffset = new XYZ(0, 0, context.Options.Offset);
                // Only the graph's root curve is passed to the move. The deferred fittings are
                // deleted after it.
                ElementTransformUtils.MoveElement(this.ActiveDocument, context.MEPCurveGraph.Curve.Id, stayingOffset);
                connectorsInGraphToDelete.ForEach(c => c.Delete());
                var secondCurveBroken = brokenCurvesAtFirstPoint.Original;
                var firstCurveBroken = brokenCurvesAtFirstPoint.Created;
                var baseOfFirstCurveBroken = firstCurveBroken.GetBaseCurve<Line>();
                var firstPoint = context.FirstPoint.Farthest(baseOfFirstCurveBroken.GetEndPoint(0), baseOfFirstCurveBroken.GetEndPoint(1));
                var secondPoint = context.FirstPoint.Nearest(baseOfFirstCurveBroken.GetEndPoint(0), baseOfFirstCurveBroken.GetEndPoint(1));
                // The piece is rebuilt from its far end toward the pick point and pulled in by
                // 0.01 at the pick point, so its end no longer coincides with the other piece. The
                // elbow connection then makes the join at the rolling angle.
                firstCurveBroken.SetBaseLine(Line.CreateBound(firstPoint, secondPoint).Extend(LineExtendPosition.End, -0.01), false);
                firstCurveBroken.Connect(secondCurveBroken, new MEPCurveConnectOptions
                {
                    Angle = context.Options.RollingAngleRad,
                    Elbow = context.Options.ElbowSymbol
                }, false);

                // The second pick is handled like the first: the piece is rebuilt from its far
                // end, trimmed by 0.01 at the pick and elbowed to the other piece.
                var fourthCurveBroken = brokenCurvesAtSecondPoint.Original;
                var thirdCurveBroken = brokenCurvesAtSecondPoint.Created;
                var baseOfThirdCurveBroken = thirdCurveBroken.GetBaseCurve<Line>();
                var thirdPoint = context.SecondPoint.Farthest(baseOfThirdCurveBroken.GetEndPoint(0), baseOfThirdCurveBroken.GetEndPoint(1));
                var fourthPoint = context.SecondPoint.Nearest(baseOfThirdCurveBroken.GetEndPoint(0), baseOfThirdCurveBroken.GetEndPoint(1));
                thirdCurveBroken.SetBaseLine(Line.CreateBound(thirdPoint, fourthPoint).Extend(LineExtendPosition.End, -0.01), false);
                thirdCurveBroken.Connect(fourthCurveBroken, new MEPCurveConnectOptions
                {
                    Angle = context.Options.RollingAngleRad,
                    Elbow = context.Options.ElbowSymbol
                }, false);

                // Reconnection runs last, after the raise and the reshaping, so the rebuilt
                // branches meet the curves in their final places.
                allCurvesToReconnect.ForEach(curvesToReconnect => curvesToReconnect.Reconnect());
                // The pick count is reset to 0 once both picks have been used.
                this.OnSelectionChanged(0);
            }
        }

        /// <summary>
        /// 引导选择两个曲线。
        /// </summary>
        /// <param name="context"></param>
        public void Select(MEPCurveRollingContext context)
        {
            // Listeners receive 0 before picking, 1 after the first pick and 2 after the second.
            this.OnSelectionChanged(0);
            var s = this.ActiveUIDocument.Selection;
            // Only pipes, ducts, cable trays and conduits can take the first pick, and those whose
            // line is parallel to Z are refused.
            context.FirstReference = s.PickObject(ObjectType.PointOnElement, new DelegateElementSelectionFilter(e =>
            {
                return
                    (e is Pipe || e is Duct || e is CableTray || e is Conduit) &&
                    !((MEPCurve)e).GetBaseCurve<Line>().Direction.IsParalleledWith(XYZ.BasisZ);
            }),
                                           "Pick the first rolling point on a Pipe / Duct / CableTray / Conduit...");
            this.OnSelectionChanged(1);

            // This graph follows every curve reachable at the same slope and only limits the
            // second pick. In the two-curve case, DoRolling rebuilds it directed toward the second
            // curve.
            context.MEPCurveGraph = context.FirstCurve.GetConnectedCurveGraph(new SearchConnectedMEPCurveOptions<MEPCurve>
            {
                Recursive = true,
                EndCondition = (curve, curves) => curves?.FirstOrDefault() is MEPCurve c && !curve.IsSameSlopeWith(c)
            });

            context.SecondReference = s.PickObject(ObjectType.PointOnElement, new DelegateElementSelectionFilter(e => e is MEPCurve c && context.MEPCurveGraph.Contains(c)),
                string.Format("Pick the second rolling point in the same {0} network...", context.FirstCurve.GetType()));
            this.OnSelectionChanged(2);
        }

        /// <summary>
        /// The event carries the number of picks made so far.
        /// </summary>
        public event EventHandler<int> SelectionChanged;

        protected void OnSelectionChanged(int selectionCount)
        {
            this.SelectionChanged?.Invoke(this, selectionCount);
        }

        /// <summary>
        /// Adds the fitting coupled at the connector nearest the point, then recursively every
        /// fitting reached through that fitting's other connectors, so a chain of fittings is
        /// collected. The walk stops wherever the coupled owner is not a family instance, such as a
        /// curve.
        /// </summary>
        private void GetConnectedInstances(Element element, XYZ point, List<FamilyInstance> connectedInstances)
        {
            Connector connector;
            if (element is MEPCurve curve)
            {
                connector = curve.GetConnectorNearestToPoint(point);
            }
            else if (element is FamilyInstance fi)
            {
                connector = fi.GetConnectorClosestToPoint(point);
            }
            else
                connector = null;

            var connectedConnector = connector.GetCoupledConnector();
            var connectedElement = connectedConnector?.Owner;


            if (connectedElement is FamilyInstance connectedInstance)
            {
                connectedInstances.Add(connectedInstance);
                // Each remaining connector of the fitting is followed, leaving out the one just
                // arrived through, so the walk moves away from the starting element.
                connectedInstance.GetPhysicalConnectors().Where(c => !c.IsEqualTo(connectedConnector)).ToList().ForEach((c) => GetConnectedInstances(connectedInstance, c.Origin, connectedInstances));
            }
        }
    }
}
