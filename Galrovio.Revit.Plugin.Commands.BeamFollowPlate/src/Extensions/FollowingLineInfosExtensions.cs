/*
 * Merges and filters FollowingLineInfo segments, each of which links a beam line to a plate face.
 * Segments are grouped by plate face, by beam line position (LinePositionEqualityComparer), or by
 * both, and then sorted by AverageOffset. Consecutive mergeable segments are collected on a stack.
 * MergeWithinFace collapses each run into one FollowingLineInfo through MergeAsOne, while
 * MergeBetweenFaces turns each run into a MetaFollowData spanning several faces through
 * MergeAsFollowData. ChooseBetweenBeamLineWrappers keeps, on each face, only the beam line group
 * that MinElement picks by GetAverageElevation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Datas;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;
using Braletor.Galrovio.Tools.Extensions;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class FollowingLineInfosExtensions
    {
        //每个板面上，取平均标高最低的一组梁线
        public static IEnumerable<FollowingLineInfo> ChooseBetweenBeamLineWrappers(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return null;
            }
            try
            {
                // The query is deferred, so the grouping and MinElement run only when the caller
                // enumerates the result. On each face, the groups whose beam lines coincide by
                // position compete, and the group MinElement picks by average elevation is
                // flattened back into its segments. For example, if one face has groups averaging
                // 3.0 and 2.5, the 2.5 group is kept.
                return from groupByFaceWrapper in followingLineInfos.GroupBy(followingLineInfo => followingLineInfo.PlateFaceWrapper)
                       from lineInfo in groupByFaceWrapper.ToList().GroupBy(followingLineInfo => followingLineInfo.BeamLineWrapper.Line, new LinePositionEqualityComparer()).MinElement(groupByBeamRefLine => groupByBeamRefLine.ToList().GetAverageElevation()).ToList()
                       select lineInfo;
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns 0 for null and also for an empty sequence. Average throws on an empty double
        /// sequence and the catch turns that into 0, so callers cannot tell an empty group from one
        /// that averages 0.
        /// </summary>
        public static double GetAverageElevation(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return 0;
            }
            try
            {
                return followingLineInfos.Average(followingLineInfo => followingLineInfo.AverageElevation);
            }
            catch (Exception exception)
            {
                return 0;
            }
        }

        public static MetaFollowData MergeAsFollowData(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return null;
            }
            try
            {
                // The list is built once so that Count and First do not enumerate the source
                // again. When the source is a Stack, enumeration is LIFO, so the first element is
                // the one pushed last.
                var followingLineInfoList = followingLineInfos.ToList();
                if (followingLineInfoList.Count == 0)
                {
                    return null;
                }
                // The source beam and source line come only from this one element; the other
                // elements contribute only target lines and plates.
                var followingLineInfo = followingLineInfoList.First();
                var metaFollowData = new MetaFollowData()
                    .SetSourceBeam(followingLineInfo.BeamLineWrapper.BeamWrapper)
                    .SetSourceLine(followingLineInfo.BeamLineWrapper.Line);
                if (followingLineInfoList.Count == 1)
                {
                    metaFollowData
                        .AddTargetPlate(followingLineInfo.PlateFaceWrapper)
                        .SetTargetLine(followingLineInfo.TargetLine);
                }
                else
                {
                    // The endpoints of all target lines are pooled, and the pair that MaxElement
                    // selects by distance becomes the merged span. For example, (0,0,0)-(2,0,0)
                    // and (3,0,0)-(5,0,0) give a farthest pair of (0,0,0) and (5,0,0), which is a
                    // line of length 5.
                    var maxPair = followingLineInfoList.SelectMany(lineInfo => new List<XYZ>() {lineInfo.TargetLine.GetEndPoint(0), lineInfo.TargetLine.GetEndPoint(1)}).ToPairs().MaxElement(pair => pair.Item1.DistanceTo(pair.Item2));
                    // Line.CreateBound throws if the two points are closer than Revit's
                    // short-curve tolerance, and the catch below rethrows that exception to the
                    // caller.
                    var targetLine = Line.CreateBound(maxPair.Item1, maxPair.Item2);
                    metaFollowData
                        .SetTargetPlateWrappers(followingLineInfoList.Select(lineInfo => lineInfo.PlateFaceWrapper).Distinct())
                        .SetTargetLine(targetLine);
                }
                return metaFollowData;
            }
            catch (Exception exception)
            {
                throw;
            }
        }


        public static FollowingLineInfo MergeAsOne(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return null;
            }
            try
            {
                var followingLineInfoList = followingLineInfos.ToList();
                if (followingLineInfoList.Count == 0)
                {
                    return null;
                }
                if (followingLineInfoList.Count == 1)
                {
                    // A single segment is returned as it is, without being rebuilt from its
                    // endpoints.
                    return followingLineInfoList.First();
                }
                // Applies the same farthest-pair rule as MergeAsFollowData, but to the EndPoints
                // point infos, measured between their plate-face points. The new segment is built
                // from the two chosen point infos.
                var maxPair = followingLineInfoList.SelectMany(followingLineInfo => followingLineInfo.EndPoints).ToPairs().MaxElement(pair => pair.Item1.PointOnPlateFace.DistanceTo(pair.Item2.PointOnPlateFace));
                return FollowingLineInfo.Create(maxPair.Item1, maxPair.Item2);
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        public static IEnumerable<MetaFollowData> MergeBetweenFaces(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return null;
            }
            try
            {
                var resultList = new List<MetaFollowData>();
                // This stack is shared by all beam-line groups. It never carries items from one
                // group into the next, because the last-index check below empties it at the end of
                // every group.
                var cachedStack = new Stack<FollowingLineInfo>();
                //同一条平行线上的线段两两合并，注意端点方向
                followingLineInfos.GroupBy(followingLineInfo => followingLineInfo.BeamLineWrapper.Line, new LinePositionEqualityComparer()).ToList().ForEach(groupByBeamLineWrapper =>
                {
                    //对于组内每一条线，按 达到组均线距离 排序
                    var sameBeamLineWrapperList = groupByBeamLineWrapper.ToList();
                    // Sorting by AverageOffset places neighbouring segments side by side, so each
                    // item only needs a merge test against the item pushed just before it.
                    sameBeamLineWrapperList.Sort((lineInfo1, lineInfo2) => lineInfo1.AverageOffset.CompareTo(lineInfo2.AverageOffset));
                    int sameCount = sameBeamLineWrapperList.Count;
                    for (int index = 0; index < sameCount; ++index)
                    {
                        // The merge test uses only the top of the stack, so a run is a chain in
                        // which each segment merges with its predecessor. For example, sorted A,
                        // B, C where B can merge with A but C cannot merge with B gives [A, B],
                        // flushed when C arrives, and then [C], flushed at the end.
                        if (cachedStack.Count == 0 || sameBeamLineWrapperList[index].CanMergeAsFollowDataWith(cachedStack.Peek()))
                        {
                            cachedStack.Push(sameBeamLineWrapperList[index]);
                        }
                        else
                        {
                            resultList.Add(cachedStack.MergeAsFollowData());
                            cachedStack.Clear();
                            cachedStack.Push(sameBeamLineWrapperList[index]);
                        }
                        // The stack is never empty right after a push, so this branch always
                        // flushes on the group's last item, including groups with a single item.
                        if (index == sameCount - 1 && cachedStack.Count > 0)//此时已到line的最后一个成员，且栈里还有东西
                        {
                            resultList.Add(cachedStack.MergeAsFollowData());
                            cachedStack.Clear();
                        }
                    }
                });
                return resultList;
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        public static IEnumerable<FollowingLineInfo> MergeWithinFace(this IEnumerable<FollowingLineInfo> followingLineInfos)
        {
            if (followingLineInfos == null)
            {
                return null;
            }
            try
            {
                var resultList = new List<FollowingLineInfo>();
                var cachedStack = new Stack<FollowingLineInfo>();
                //同一板面上的线段两两合并，注意端点方向
                followingLineInfos.GroupBy(followingLineInfo => followingLineInfo.PlateFaceWrapper).ToList().ForEach(lineGroupByPlateFaceWrapper =>
                {
                    //同一板面上的线，按照line分组，同一条平行线上的线段两两合并，注意端点方向
                    var sameFacePlateLineList = lineGroupByPlateFaceWrapper.ToList();
                    // Within one face, segments are split again by beam line position, so only
                    // segments on the same face whose beam lines coincide by position are merged.
                    sameFacePlateLineList.GroupBy(followingLineInfo => followingLineInfo.BeamLineWrapper.Line, new LinePositionEqualityComparer()).ToList().ForEach(lineGroupByBeamLineWrapper =>
                    {
                        //对于组内每一条线，按 达到组均线距离 排序
                        var sameBeamLineWrapperList = lineGroupByBeamLineWrapper.ToList();
                        sameBeamLineWrapperList.Sort((lineInfo1, lineInfo2) => lineInfo1.AverageOffset.CompareTo(lineInfo2.AverageOffset));
                        int sameCount = sameBeamLineWrapperList.Count;
                        for (int index = 0; index < sameCount; ++index)
                        {
                            // Uses CanMergeAsOneWith and flushes through MergeAsOne, so each run
                            // produces a FollowingLineInfo rather than a MetaFollowData.
                            if (cachedStack.Count == 0 || sameBeamLineWrapperList[index].CanMergeAsOneWith(cachedStack.Peek()))
                            {
                                cachedStack.Push(sameBeamLineWrapperList[index]);
                            }
                            else
                            {
                                resultList.Add(cachedStack.MergeAsOne());
                                cachedStack.Clear();
                                cachedStack.Push(sameBeamLineWrapperList[index]);
                            }
                            if (index == sameCount-1 && cachedStack.Count>0)//此时已到line的最后一个成员，且栈里还有东西
                            {
                                resultList.Add(cachedStack.MergeAsOne());
                                cachedStack.Clear();
                            }
                        }
                    });
                });
                return resultList;
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        
    }
}
