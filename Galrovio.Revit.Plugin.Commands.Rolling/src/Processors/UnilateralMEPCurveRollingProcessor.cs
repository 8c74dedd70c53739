/*
 * Performs a unilateral roll: the user picks a start point on a non-vertical MEP curve, then a
 * second point that chooses a side. The run on that side is shifted along Z by the offset and
 * rejoined to the rest with an elbow at the rolling angle. Select fills the context's references
 * and graph and must run before DoRolling, which reads the picked curves and points from the
 * context. DoRolling walks the same-slope run, deletes branch curves and their fittings while
 * recording ConnectingCurves groups, then breaks, moves, connects and finally reconnects those
 * groups. SelectionChanged reports how many picks are held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;
using Braletor.Galrovio.Revit.Entities;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Entities;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.SelectionFilters;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Processors
{
    class UnilateralMEPCurveRollingProcessor:RevitContextObject,IMEPCurveRollingProcessor
    {
        /// <summary>
        /// Chosen only when the options ask for the Unilateral type.
        /// </summary>
        public bool CanDoRolling(MEPCurveRollingContext context)
        {
            return context.Options.RollingType == Options.RollingBaseType.Unilateral;
        }

        public void DoRolling(MEPCurveRollingContext context)
        {
            var startPoint = (context.FirstLine).GetEndPoint(0);
            var endPoint = (context.FirstLine).GetEndPoint(1);
            // graphPoint is the end of the first curve on the side the second pick indicates, and
            // the run to be rolled is searched from it.
            XYZ graphPoint; 
            if (context.SecondCurve.Id == context.FirstCurve.Id)
            {
                // Same curve picked twice: if the unit vectors from the first pick to the start
                // end and to the second pick match, the start end is used. For example, with start
                // (0,0,0), first pick (5,0,0) and second pick (2,0,0), both vectors are (-1,0,0),
                // so the start end is chosen.
                var point1 = (startPoint - context.FirstPoint).Normalize();
                var point2 = (context.SecondPoint - context.FirstPoint).Normalize();
                graphPoint = point1.IsAlmostEqualTo(point2) ? startPoint : endPoint;
            }
            else
            {
                // Different curves: a full recursive search from the start end settles the side by
                // whether it reaches the second curve; if it does not, the other end is taken.
                var preReadCurveGraph = context.FirstCurve.GetConnectedCurveGraph(startPoint, new SearchConnectedMEPCurveOptions<MEPCurve>
                {
                    Recursive = true
                });
                graphPoint =preReadCurveGraph.Contains(context.SecondCurve) ? startPoint : endPoint;  
            }
            // The EndCondition stops at any curve whose slope differs from the first curve of the
            // list the search passes in, so the graph holds only the same-slope run. With no such
            // curve in the list, the search continues.
            var curveGraph = context.FirstCurve.GetConnectedCurveGraph(graphPoint, new SearchConnectedMEPCurveOptions<MEPCurve>
            {
                Recursive = true,
                EndCondition =
                    (curve, curves) =>
                    {
                        var previousCurve = curves?.FirstOrDefault();
                        return previousCurve != null && !curve.IsSameSlopeWith(previousCurve, false);
                    }
            });
            context.MEPCurveGraph = curveGraph;
            var allCurvesToReconnect = new List<ConnectingCurves>();
            var connectorsInGraphToDelete = new List<FamilyInstance>();
            // For each node, find the connector where branches leave the run, then remove those
            // branch curves and their fittings, recording how to rejoin them.
            curveGraph.DepthFirstIterate((curveNode, curveNodes) =>
            {
                // The root uses its connector at graphPoint. Any other node takes the first
                // physical connector none of whose neighbours appear in the node list passed with
                // it.
                var currentConnector = curveNode.Curve.Id == context.MEPCurveGraph.Curve.Id ? 
                    curveNode.Curve.GetConnectorNearestToPoint(graphPoint) : curveNode.Curve.GetPhysicalConnectors().FirstOrDefault((connector) =>
                {
                    var curvesAtConnector = curveNode.Curve.GetConnectedCurves(connector.Origin,
                        new SearchConnectedMEPCurveOptions<MEPCurve>
                        {
                            Recursive = false,
                        });
                    return curvesAtConnector == null || curvesAtConnector.All(c => !curveNodes.Select(node => node.Curve.Id.IntegerValue).Contains(c.Id.IntegerValue));
                }); 
                var connectedCurves = curveNode.Curve.GetConnectedCurves(currentConnector?.Origin,
                    new SearchConnectedMEPCurveOptions<MEPCurve>
                    {
                        Recursive = false,
                    })?.ToList();

                // A null neighbour list, for instance when no connector was found, skips the node.
                if (connectedCurves != null)
                {
                    
                        // Bridges are neighbours at that connector lying outside the run; only
                        // nodes with at least one bridge go further.
                        var bridges = connectedCurves.Where(curve => !curveGraph.Contains(curve)).ToList();
                        if (bridges != null && bridges.Count > 0)
                        {
                            var curvesToReconnect = new ConnectingCurves();
                            // The flag-1 group pairs the run curves at the connector, the node's
                            // own curve included, taking at most the first two. A lone node gives
                            // (node, null).
                            var sameSegments = connectedCurves.Where((curve) => curveGraph.Contains(curve))
                                .ToList();
                            sameSegments.Add(curveNode.Curve);
                            curvesToReconnect.AddGroup(sameSegments.FirstOrDefault(),
                                sameSegments.Skip(1).FirstOrDefault(), 1);
                            var bridgeRecorded = false;
                            bridges.ForEach((bridge) =>
                            {
                                // The bridge's far connector is the first one that does not touch
                                // the node's curve.
                                var anotherConnector = bridge.GetPhysicalConnectors().FirstOrDefault((connector) =>
                                {
                                    var bridgeConnectedCurves = bridge.GetConnectedCurves(connector.Origin,
                                        new SearchConnectedMEPCurveOptions<MEPCurve>
                                        {
                                            Recursive = false
                                        });
                                    return bridgeConnectedCurves == null ||
                                           bridgeConnectedCurves.All(
                                               (c) => c.Id != curveNode.Curve.Id);
                                });
                                // Curves beyond the far connector, excluding the bridge itself,
                                // form the flag-0 group. A bridge with nothing beyond it is left
                                // in place and not recorded.
                                var anotherConnectedCurves = bridge.GetConnectedCurves(anotherConnector?.Origin,
                                    new SearchConnectedMEPCurveOptions<MEPCurve>
                                    {
                                        Recursive = false
                                    })?.Where((curve) => curve.Id!= bridge.Id).ToList();
                                if (anotherConnectedCurves != null && anotherConnectedCurves.Count > 0)
                                {
                                    curvesToReconnect.AddGroup(anotherConnectedCurves.FirstOrDefault(), anotherConnectedCurves.Skip(1).FirstOrDefault(),0);
                                    var baseLine =  bridge.GetBaseCurve<Line>();
                                    var bridgeVector = baseLine.Direction;
                                    // Angle is the bridge's tilt from horizontal: a horizontal
                                    // bridge lies π/2 from Z and gives 0, while a vertical one
                                    // gives π/2. With several bridges, the last recorded one sets
                                    // it.
                                    curvesToReconnect.Angle =Math.Abs((Math.PI / 2 - bridgeVector.AngleTo(XYZ.BasisZ)));
                                    bridgeRecorded = true;
                                    var anotherBridgeInstances = new List<FamilyInstance>();
                                    // Fittings chained at the far connector are deleted first,
                                    // then the bridge itself.
                                    GetConnectedInstances(bridge, anotherConnector?.Origin,
                                        anotherBridgeInstances);
                                    anotherBridgeInstances.ForEach(anotherInstance => anotherInstance.Delete());
                                    bridge.Delete();
                                }
                            });
                            if (bridgeRecorded)
                            {
                                var targetBridgeInstances = new List<FamilyInstance>();
                                GetConnectedInstances(curveNode.Curve, currentConnector?.Origin, targetBridgeInstances);
                                // When the node is the only run curve at the connector, its
                                // fittings are deleted at once; otherwise they are kept and
                                // deleted after the move.
                                if (sameSegments.Count == 1)
                                {
                                    targetBridgeInstances.ForEach(targetInstance => targetInstance.Delete());
                                }
                                else
                                {
                                    connectorsInGraphToDelete.AddRange(targetBridgeInstances);
                                }
                                // Groups are kept for rejoining only when Reconnect is set; the
                                // deletions above happen either way.
                                if (context.Options.Reconnect)
                                {
                                    allCurvesToReconnect.Add(curvesToReconnect);
                                }
                            }
                        }
                    
                }
            });
            // Split the first curve at the first pick with no gap, passing graphPoint as the
            // direction point; the Original and Created pieces are used below.
            var brokenMepCurves =context.FirstCurve.BreakAt(context.FirstPoint, new BreakMEPCurveOptions { SpaceReserved = 0, DirectionPoint = graphPoint });
            var offsetVector =new XYZ(0,0, context.Options.Offset);
            // Only the graph's root curve id is moved, shifted by Offset in internal units along
            // Z.
            ElementTransformUtils.MoveElement(ActiveDocument, context.MEPCurveGraph.Curve.Id, offsetVector);
            // Fittings held back for runs of several curves are deleted now, after the move.
            connectorsInGraphToDelete.ForEach((c)=>c.Delete());
            var orignialMepCurve = brokenMepCurves.Original;
            var createdMepCurve = brokenMepCurves.Created;
            var baseCurve = createdMepCurve.GetBaseCurve<Line>();
            // The created piece is rebuilt from its end farthest from the first pick to the end
            // nearest it, with -0.01 passed to Extend at that nearer end.
            var startPointFromReference = context.FirstPoint.Farthest(baseCurve.GetEndPoint(0), baseCurve.GetEndPoint(1));
            var endPointFromDirectionPoint = context.FirstPoint.Nearest(baseCurve.GetEndPoint(0), baseCurve.GetEndPoint(1));
            createdMepCurve.SetBaseLine(
                Line.CreateBound(startPointFromReference, endPointFromDirectionPoint)
                    .Extend(LineExtendPosition.End, -0.01), false);
            // The rebuilt piece is then joined to the original piece with an elbow at the rolling
            // angle, in radians.
            createdMepCurve.Connect(orignialMepCurve, new MEPCurveConnectOptions
            {
                Angle = context.Options.RollingAngleRad,
                Elbow = context.Options.ElbowSymbol
            });

            // Recorded groups are rejoined only after the roll exists, then zero picks are
            // reported.
            allCurvesToReconnect.ForEach((curvesToReconnect) => curvesToReconnect.Reconnect());
            OnSelectionChanged(0);
        }

        public void Select(MEPCurveRollingContext context)
        {
            // Resetting the count first lets listeners see a fresh start; PickObject throws if the
            // user cancels, leaving the count at 0 or 1.
            OnSelectionChanged(0);
            var sel = ActiveUIDocument.Selection;
            var firstReference = sel.PickObject(ObjectType.PointOnElement,
                new DelegateElementSelectionFilter((e) =>
                {
                    // Only pipes, ducts, cable trays and conduits whose base line is not parallel
                    // to Z can be picked.
                    if (e is Pipe || e is Duct || e is CableTray || e is Conduit)
                    {
                        var baseCurve = ((MEPCurve)e).GetBaseCurve<Line>();
                        return !baseCurve.Direction.IsParalleledWith(XYZ.BasisZ);
                    }
                    return false;
                }), "Pick the rolling start point on a Pipe / Duct / CableTray / Conduit...");
            context.FirstReference = firstReference;
            OnSelectionChanged(1);
            // This graph has no end condition, so the second pick may fall anywhere on the
            // connected network; DoRolling later replaces it with the same-slope graph.
            var curveGraph = context.FirstCurve.GetConnectedCurveGraph(new SearchConnectedMEPCurveOptions<MEPCurve>
            {
                Recursive = true
            });
            context.MEPCurveGraph = curveGraph;
            var secondReference = sel.PickObject(ObjectType.PointOnElement,
                new DelegateElementSelectionFilter((e) => e as MEPCurve != null && curveGraph.Contains(e as MEPCurve)), "Pick a point to indicate the direction...");
            context.SecondReference = secondReference;
            OnSelectionChanged(2);
        }

        /// <summary>
        /// Raised with the number of picks held: 0 at start and after a roll, 1 after the first
        /// pick, 2 after the second.
        /// </summary>
        public event EventHandler<int> SelectionChanged;

        protected void OnSelectionChanged(int selectionCount)
        {
            SelectionChanged?.Invoke(this, selectionCount);
        }
        
#region Private methods
        /// <summary>
        /// Collects the chain of fittings from the element's connector nearest point. Each coupled
        /// owner that is a FamilyInstance is added, and its other connectors are followed in turn.
        /// The walk stops at an owner that is not a FamilyInstance, such as a curve, or at an
        /// uncoupled connector.
        /// </summary>
        private void GetConnectedInstances(Element element, XYZ point, List<FamilyInstance> connectedInstances)
        {
            var mepCurve = element as MEPCurve;
            // Curves and family instances use different nearest-connector lookups; any other
            // element yields no connector, so nothing is added.
            var connector = mepCurve != null ? mepCurve.GetConnectorNearestToPoint(point): (element as FamilyInstance)?.GetConnectorClosestToPoint(point);
            var connectedConnector = connector?.GetCoupledConnector();
            var connectedElement = connectedConnector?.Owner;
            if (connectedElement is FamilyInstance connectedInstance)
            {
                connectedInstances.Add(connectedInstance);
                connectedInstance.GetPhysicalConnectors()
                    .Where((c) => !c.IsEqualTo(connectedConnector)).ToList().ForEach((c) =>
                    {
                        GetConnectedInstances(connectedInstance, c.Origin, connectedInstances);
                    });
            }
        }

#endregion
    }
}
