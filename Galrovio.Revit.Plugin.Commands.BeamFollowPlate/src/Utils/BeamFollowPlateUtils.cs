/*
 * Copies a beam and reshapes it so it follows the slab or wall faces above or below it.
 * RecognizeBeamsAndPlates and MayDoFollow sort a selection into beams and supported plates.
 * GetEndPointInfos and GetSectionPointInfos drop vertical lines onto the faces from the beam's
 * reference-line end points and from points between plate edge crossings. GetFollowingPointInfos
 * merges those hits, and GetMetaFollowDatas turns them into target segments. DoFollow then places
 * one copied beam per segment. Every method works on the active document of a UIApplication
 * resolved once from the service container.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Datas;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.IoC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Utils
{
    /// <summary>
    /// Holds no per-call state; the only stored value is the UIApplication captured by the static
    /// constructor.
    /// </summary>
    static class BeamFollowPlateUtils
    {
        /// <summary>
        /// Runs on first use of the class, so the container must already hold a UIApplication by
        /// then; if GetService yields null, every later ActiveDocument access fails.
        /// </summary>
        static BeamFollowPlateUtils()
        {
            UIApp = SimpleContainer.Container.GetService<UIApplication>();
        }

        /// <summary>
        /// Evaluated on each access, so it tracks whichever document is active at call time rather
        /// than at class initialisation.
        /// </summary>
        private static Document ActiveDocument => UIApp.ActiveUIDocument.Document;

        /// <summary>
        /// Getter-only, so the static constructor is the only place it is ever assigned.
        /// </summary>
        private static UIApplication UIApp { get; }

        #region 重布局梁过程中抽取的方法
        /// <summary>
        /// 执行让梁翻板的过程
        /// </summary>
        /// <param name="metaFollowData">已知梁和梁要跟随的直线的信息</param>
        /// <returns>梁翻板后的梁对象</returns>
        public static BeamWrapper DoFollow(MetaFollowData metaFollowData)
        {
            // A null request yields null rather than an exception, so callers must check the
            // result.
            if (metaFollowData == null) { return null; }

            try
            {
                // Copying with a zero offset leaves the copy exactly over the source beam, and the
                // first returned id is taken as that copy. All later moves act on the copy, so the
                // source beam is left in place.
                FamilyInstance beamTemp = ElementTransformUtils.CopyElement(ActiveDocument, metaFollowData.SourceBeamWrapper.Beam.Id, XYZ.Zero).ElementAt(0).ToElement<FamilyInstance>(ActiveDocument);
                BeamWrapper beamTempWrapper = new BeamWrapper(beamTemp);

                //第一个I决定了copy版的梁要靠着传进来的梁的带吸附的线移动到传进来的线的相应位置，这里假设点的选取不会对方向产生影响
                Transform translationI = Transform.CreateTranslation(metaFollowData.SortedTargetLineEndPoints[0].Subtract(metaFollowData.SourceLineEndPoints[0]));
                // Stays identity when the two directions are already parallel, so the baseline
                // points then receive no rotation.
                Transform translationII = Transform.Identity;
                // AngleTo gives an angle between 0 and π, so the only special cases are 0, which
                // skips rotation, and π, which is handled just below.
                double theta = metaFollowData.SourceLine.Direction.AngleTo(metaFollowData.JustifiedTargetLine.Direction);
                if (!theta.IsEqualTo(0))
                {
                    // At θ = π the two directions are opposite and their cross product is zero, so
                    // an axis perpendicular to the source line and Z is used instead; e.g. source
                    // direction (1,0,0) gives the axis (0,-1,0).
                    XYZ axis = theta.IsEqualTo(Math.PI) ?
                        metaFollowData.SourceLine.Direction.CrossProduct(XYZ.BasisZ)
                        :
                        metaFollowData.SourceLine.Direction.CrossProduct(metaFollowData.JustifiedTargetLine.Direction);
                    // The axis passes through the target start point, so the rotation of the
                    // element matches translationII. The end point is the start point moved
                    // along the axis direction.
                    Line axisLine = Line.CreateBound(metaFollowData.SortedTargetLineEndPoints[0], metaFollowData.SortedTargetLineEndPoints[0].Add(axis));
                    // The same rotation is kept as a Transform so the new baseline end points can
                    // be rotated to match the element that RotateElement turns on the next line.
                    translationII = Transform.CreateRotationAtPoint(axis, theta, metaFollowData.SortedTargetLineEndPoints[0]);

                    ElementTransformUtils.RotateElement(ActiveDocument, beamTemp.Id, axisLine, theta);
                }
                #region 缩放梁
                // Target over source length; e.g. a target of 6 against a source of 4 gives 1.5,
                // and a ratio below 1 makes the extension below negative.
                double compareRatio = metaFollowData.TargetLine.Length / metaFollowData.SourceLine.Length;
                Line sourceBeamBaseLine = metaFollowData.SourceBeamWrapper.BaseLine;
                // The extension is the base length times (ratio − 1); e.g. a 10-long baseline with
                // ratio 1.5 gets 5 added at the From end, giving 15, i.e. the baseline scaled by
                // the same ratio.
                Line extendedBeamBaseLine = sourceBeamBaseLine.Extend(LineExtendPosition.From, sourceBeamBaseLine.Length * (compareRatio - 1));
                // Picks which end of the extended baseline is pulled back onto the original. If
                // the source line runs within 90° of the beam's X axis, the start points are
                // aligned; otherwise the end points are. This keeps the growth on the side the
                // source line points away from.
                Transform translationIII = metaFollowData.SourceLine.Direction.AngleTo(metaFollowData.SourceBeamWrapper.GeometryTransform.BasisX) < (Math.PI / 2) ?
                    Transform.CreateTranslation(metaFollowData.SourceBeamWrapper.BaseLine.GetEndPoint(0).Subtract(extendedBeamBaseLine.GetEndPoint(0)))
                    :
                    Transform.CreateTranslation(metaFollowData.SourceBeamWrapper.BaseLine.GetEndPoint(1).Subtract(extendedBeamBaseLine.GetEndPoint(1)));
                #endregion

                // Multiply applies the right-hand transform first, so points are anchored by III,
                // moved onto the target start by I, then rotated about that start by II.
                Transform transformTotal = translationII.Multiply(translationI.Multiply(translationIII));
                // The new baseline is the extended one carried through the combined transform, so
                // its length already reflects the target-to-source ratio.
                Line boundLine = Line.CreateBound(transformTotal.OfPoint(extendedBeamBaseLine.GetEndPoint(0)), transformTotal.OfPoint(extendedBeamBaseLine.GetEndPoint(1)));
                BeamWrapper resultBeamWrapper = beamTempWrapper.SetBaseLine(boundLine);
                // The sketch plane is refreshed after the baseline changes so the beam's host
                // plane agrees with its new, possibly sloped, position.
                resultBeamWrapper.RefreshSketchPlane();

                // Regenerating makes the copy's geometry current before the caller reads it.
                ActiveDocument.Regenerate();

                return resultBeamWrapper as BeamWrapper;
            }
            catch (Exception)
            {
                // Any failure is rethrown unchanged to the caller.
                throw;
            }
        }

        /// <summary>
        /// 获取“一端”上所有能用来参考吸附的信息
        /// </summary>
        /// <param name="beamWrapper">梁</param>
        /// <param name="plateFaceWrappers">板面</param>
        /// <param name="commandOptions">命令选项</param>
        /// <returns>能用来参考吸附的延长线列表</returns>
        public static IEnumerable<FollowingPointInfo> GetEndPointInfos(BeamWrapper beamWrapper, IEnumerable<PlateFaceWrapper> plateFaceWrappers, BeamFollowPlateCommandOptions commandOptions)
        {
            // Any null argument returns null, not an empty list; GetFollowingPointInfos only
            // passes non-null arguments, so its Concat is not affected.
            if (beamWrapper == null || plateFaceWrappers == null || commandOptions == null) { return null; }

            try
            {
                List<FollowingPointInfo> endPointInfos = new List<FollowingPointInfo>();

                // Each reference line picked for the selected alignment contributes both end
                // points. Each end point is tested against every face, so one point may yield
                // several infos.
                beamWrapper.GetBeamLineWrappers(commandOptions.SelectedBeamPlateAlign).ToList().ForEach(beamLineWrapper =>
                {
                    List<XYZ> endPoints = new List<XYZ>() { beamLineWrapper.EndPoints[0], beamLineWrapper.EndPoints[1] };
                    endPoints.ForEach(endPoint =>
                    {
                        //此处换线了，用线了！！
                        Line verticalLine = Line.CreateBound(endPoint, endPoint.Add(XYZ.BasisZ));
                        // Unbounding lets the vertical line hit a face whether it lies above or
                        // below the end point.
                        verticalLine.MakeUnbound();
                        plateFaceWrappers.ToList().ForEach(plateFaceWrapper =>
                        {
                            // Only the first intersection with each face is kept; a face the line
                            // misses gives null and adds nothing.
                            XYZ pointOnFace = plateFaceWrapper.Face.GetJointsWith(verticalLine, false)?.FirstOrDefault();
                            if (pointOnFace != null)
                            {
                                endPointInfos.Add(new FollowingPointInfo(endPoint, beamLineWrapper, pointOnFace, plateFaceWrapper));
                                // The drafting lines show the end point's floor projection, the
                                // drop to the face and the link between them, which lets the
                                // matching be checked visually.
                                if (commandOptions.IsDraftingEnabled)
                                {
                                    DraftingUtils.DrawModelLine(ActiveDocument, endPoint.JustToZ0(), endPoint);
                                    DraftingUtils.DrawModelLine(ActiveDocument, endPoint.JustToZ0(), pointOnFace);
                                    DraftingUtils.DrawModelLine(ActiveDocument, endPoint, pointOnFace);
                                }
                            }
                        });
                    });
                });

                return endPointInfos;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取所有能用来参考吸附的信息
        /// </summary>
        /// <param name="beamWrapper">梁</param>
        /// <param name="plateFaceWrappers">板面</param>
        /// <param name="commandOptions">命令选项</param>
        /// <returns>能用来参考吸附的延长线列表</returns>
        public static IEnumerable<FollowingPointInfo> GetFollowingPointInfos(BeamWrapper beamWrapper, IEnumerable<PlateFaceWrapper> plateFaceWrappers, BeamFollowPlateCommandOptions commandOptions)
        {
            if (beamWrapper == null || plateFaceWrappers == null || commandOptions == null) { return null; }

            try
            {
                // Materialised once so both helpers enumerate the same faces without re-running
                // the caller's query.
                List<PlateFaceWrapper> plateFaceWrapperList = plateFaceWrappers.ToList();
                // End-point infos come first, and Distinct with FollowingPointInfoComparer drops
                // any later info the comparer judges equal to an earlier one.
                return GetEndPointInfos(beamWrapper, plateFaceWrapperList, commandOptions).Concat(GetSectionPointInfos(beamWrapper, plateFaceWrapperList, commandOptions)).Distinct(new FollowingPointInfoComparer()).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取梁翻板最终需要的数据
        /// </summary>
        /// <param name="beamWrapper">梁</param>
        /// <param name="plateFaceWrappers">板面</param>
        /// <param name="commandOptions">命令选项</param>
        /// <returns>用来梁翻板，保证参数齐全、准确编齐所有信息</returns>
        public static IEnumerable<MetaFollowData> GetMetaFollowDatas(BeamWrapper beamWrapper, IEnumerable<PlateFaceWrapper> plateFaceWrappers, BeamFollowPlateCommandOptions commandOptions)
        {
            if (beamWrapper == null || plateFaceWrappers == null || commandOptions == null) { return null; }

            try
            {
                List<PlateFaceWrapper> plateFaceWrapperList = plateFaceWrappers.ToList();

                // Filters candidates for the alignment, then groups them by reference line,
                // compared by position. Each group is sorted along its line and paired into
                // segments. Segments are merged within and across faces, and gaps are filled from
                // the longest reference line's start. Null-conditional steps make the result
                // possibly null, not empty.
                List<MetaFollowData> metaFollowDatas = GetFollowingPointInfos(beamWrapper, plateFaceWrapperList, commandOptions)
                    .FindCandidates(commandOptions.SelectedBeamPlateAlign)
                    .GroupBy(pointInfo => pointInfo.BeamLineWrapper.Line, new LinePositionEqualityComparer(false))
                    .SelectMany(pointsGroupByBeamLineWrapper =>
                    {
                        // Each group is sorted by distance from its own line before pairing, so
                        // HandInHand sees points in order along that line.
                        IEnumerable<FollowingLineInfo> followingLineInfos = pointsGroupByBeamLineWrapper.ToList().SortByDistance(pointsGroupByBeamLineWrapper.Key).HandInHand();

                        return followingLineInfos?.Where(followingLineInfo => followingLineInfo != null && followingLineInfo.TargetLine != null)
                        .MergeWithinFace()
                        ?.MergeBetweenFaces()
                        ?.FillGap(beamWrapper.GetLongestRefLine(commandOptions.SelectedBeamPlateAlign).GetEndPoint(0))
                        ?? new List<MetaFollowData>();
                    }).Where(metaFollowData => metaFollowData != null)
                    .ChooseBetweenBeamLineWrappers(commandOptions.SelectedBeamPlateAlign)?.ToList();

                // metaFollowDatas may be null after the null-conditional chain, hence the guarded
                // Select.
                if (commandOptions.IsDraftingEnabled)
                {
                    DraftingUtils.DrawModelLines(ActiveDocument, metaFollowDatas?.Select(metaFollowData => metaFollowData.TargetLine), false);
                }
                return metaFollowDatas;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取“截面“上所有能用来参考吸附的延长线信息
        /// </summary>
        /// <param name="beamWrapper">梁</param>
        /// <param name="plateFaceWrappers">板面</param>
        /// <param name="commandOptions">命令选项</param>
        /// <returns>能用来参考吸附的延长线列表</returns>
        public static IEnumerable<FollowingPointInfo> GetSectionPointInfos(BeamWrapper beamWrapper, IEnumerable<PlateFaceWrapper> plateFaceWrappers, BeamFollowPlateCommandOptions commandOptions)
        {
            if (beamWrapper == null || plateFaceWrappers == null || commandOptions == null) { return null; }

            try
            {
                List<FollowingPointInfo> sectionPointInfos = new List<FollowingPointInfo>();

                // Materialised once because the faces are walked again for every beam line and
                // every midpoint.
                List<PlateFaceWrapper> plateFaceWrapperList = plateFaceWrappers.ToList();
                //基准线投影到平面后的，全部边线
                IEnumerable<Line> allPlateFaceEdgeLinesJustToZ0 =
                    plateFaceWrapperList.SelectMany(plateWrapper => plateWrapper.EdgeLinesJustToZ0).Distinct(new LinePositionEqualityComparer(false));
                //遍历所有相关基准线
                beamWrapper.GetBeamLineWrappers(commandOptions.SelectedBeamPlateAlign).ToList().ForEach(beamLineWrapper =>
                {
                    // allPlateFaceEdgeLinesJustToZ0 is a deferred query, so its SelectMany and
                    // Distinct run again for each beam line and once more when drafting.
                    Line beamRefLineJustToZ0 = beamLineWrapper.LineJustToZ0;

                    //跟其他边线们相交得到的交点
                    List<XYZ> justifiedJointsAtZ0 = allPlateFaceEdgeLinesJustToZ0.Select(edgeLineJustToZ0 => edgeLineJustToZ0.GetJointWith(beamRefLineJustToZ0, true))
                    .Where(jointAtZ0 => jointAtZ0 != null)
                    .Distinct(new XYZEqualityComparer()).ToList();
                    // Crossings are sorted by distance from the projected line's start, so the
                    // midpoints below are taken between crossings that sit next to each other
                    // along the line.
                    XYZ beamRefLineJustToZ0Start = beamRefLineJustToZ0.GetEndPoint(0);
                    justifiedJointsAtZ0.Sort((joint1, joint2) => { return joint1.DistanceTo(beamRefLineJustToZ0Start).CompareTo(joint2.DistanceTo(beamRefLineJustToZ0Start)); });
                    //得到的交点两两取中点
                    List<XYZ> midOfJointsAtZ0 = justifiedJointsAtZ0.Interpolate((joint1, joint2) => { return joint1.Add(joint2).Divide(2); }).ToList();
                    //得到的中点作垂线
                    midOfJointsAtZ0.ForEach(jointAtZ0 =>
                    {
                        // The vertical line through each midpoint is unbounded so it reaches both
                        // the 3D reference line and any face above or below.
                        Line verticalLine = Line.CreateBound(jointAtZ0, jointAtZ0.Add(XYZ.BasisZ));
                        verticalLine.MakeUnbound();
                        //垂线和基准线交于一点
                        XYZ pointOnBeamRefLine = beamLineWrapper.Line.GetJointWith(verticalLine, true);
                        //得到的垂线与板面的交点
                        plateFaceWrapperList.ForEach(plateFaceWrapper =>
                        {
                            // As with end points, only the first hit per face is used. The info
                            // records the point on the beam reference line, not the floor
                            // midpoint, so it lines up with the end-point infos.
                            XYZ pointOnFace = plateFaceWrapper.Face.GetJointsWith(verticalLine, false)?.FirstOrDefault();
                            if (pointOnFace != null)
                            {
                                sectionPointInfos.Add(new FollowingPointInfo(pointOnBeamRefLine, beamLineWrapper, pointOnFace, plateFaceWrapper));
                                if (commandOptions.IsDraftingEnabled)
                                {
                                    DraftingUtils.DrawModelLine(ActiveDocument, jointAtZ0, pointOnBeamRefLine);
                                    DraftingUtils.DrawModelLine(ActiveDocument, jointAtZ0, pointOnFace);
                                    DraftingUtils.DrawModelLine(ActiveDocument, pointOnBeamRefLine, pointOnFace);
                                }
                            }
                        });
                    });
                    // Draws the beam line and its floor projection once per beam line, after all
                    // its midpoints are done.
                    if (commandOptions.IsDraftingEnabled)
                    {
                        DraftingUtils.DrawModelLine(ActiveDocument, beamLineWrapper.Line);
                        DraftingUtils.DrawModelLine(ActiveDocument, beamRefLineJustToZ0);
                    }
                });
                // Draws all plate edges in 3D and projected to the floor, each set with duplicates
                // by position removed.
                if (commandOptions.IsDraftingEnabled)
                {
                    DraftingUtils.DrawModelLines(ActiveDocument, plateFaceWrapperList.SelectMany(plateFaceWrapper => plateFaceWrapper.EdgeLines)
                    .Distinct(new LinePositionEqualityComparer(false)), false);
                    DraftingUtils.DrawModelLines(ActiveDocument, allPlateFaceEdgeLinesJustToZ0, false);
                }
                return sectionPointInfos;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 判断是不是可以执行梁翻板
        /// </summary>
        /// <param name="elements">待判断的一系列对象</param>
        /// <returns>至少拿到一个梁和一个要翻去的板的话，返回true</returns>
        public static bool MayDoFollow(IEnumerable<Element> elements)
        {
            // A null or empty input returns false before any classification is attempted.
            List<Element> elementList = elements?.ToList();
            if (elementList == null || !elementList.Any()) { return false; }
            RecognizeBeamsAndPlates(elementList, out List<FamilyInstance> beams, out List<Element> plates);
            // True only when the selection yields at least one beam and at least one supported
            // plate.
            return beams != null && beams.Any() && plates != null && plates.Any();
        }
        #endregion

        /// <summary>
        /// 识别一系列对象里面有没有梁和能拿来翻板的板或墙
        /// </summary>
        /// <param name="elements">给定的一系列对象</param>
        /// <param name="beams">识别出的梁</param>
        /// <param name="plates">识别出的能拿来翻板的板或墙</param>
        public static void RecognizeBeamsAndPlates(IEnumerable<Element> elements, out List<FamilyInstance> beams, out List<Element> plates)
        {
            // A null input leaves both outputs null, which is why MayDoFollow checks them for
            // null.
            if (elements == null) { beams = null; plates = null; return; }
            try
            {
                beams = new List<FamilyInstance>();
                plates = new List<Element>();

                foreach (Element element in elements)
                {
                    // The beam test runs first, so an element passing both tests is counted only
                    // as a beam; elements passing neither are ignored.
                    if (element.IsBeam())
                    {
                        beams.Add(element as FamilyInstance);
                    }
                    else if (element.IsSupportedPlate())
                    {
                        plates.Add(element);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
