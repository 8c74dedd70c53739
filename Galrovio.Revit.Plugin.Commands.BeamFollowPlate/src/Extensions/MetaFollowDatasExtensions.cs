/*
 * Two steps over collections of MetaFollowData. ChooseBetweenBeamLineWrappers pairs each data with
 * each of its target plate-face wrappers and, per wrapper, keeps the data with the highest or
 * lowest AverageElevation. FillGap groups data that share a source line and calls ExtendTo so that
 * consecutive target lines leave no gaps and reach both ends of the source line. FillGap changes
 * the objects in place, so its result is the same objects, not copies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Commands.Datas;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class MetaFollowDatasExtensions
    {
        public static IEnumerable<MetaFollowData> ChooseBetweenBeamLineWrappers(this IEnumerable<MetaFollowData> metaFollowDatas,
            BeamPlateAlign beamPlateAlign)
        {
            if (metaFollowDatas == null)
            {
                return null;
            }

            try
            {
                // Each data is flattened into one tuple per wrapper it targets, so a data with
                // three wrappers enters three groups.
                return metaFollowDatas.SelectMany(metaFollowData => 
                                        (from plateFaceWrapper in metaFollowData.TargetPlateFaceWrappers 
                                         select new Tuple<PlateFaceWrapper, MetaFollowData>(plateFaceWrapper, metaFollowData))
                                    ).GroupBy(tuple => tuple.Item1).Select(tupleGroup =>
                                    {
                                        switch (beamPlateAlign)
                                        {
                                            case BeamPlateAlign.TopToTop:
                                                {
                                                    return tupleGroup.MaxElement(tuple => tuple.Item2.AverageElevation).Item2;
                                                }
                                            case BeamPlateAlign.BottomToBottom:
                                                {
                                                    return tupleGroup.MinElement(tuple => tuple.Item2.AverageElevation).Item2;
                                                }
                                            default:
                                                {
                                                    // The query is lazy, so this throws only when the
                                                    // result is enumerated and at least one wrapper
                                                    // group exists.
                                                    throw new InvalidEnumArgumentException("beamPlateAlign", (int)beamPlateAlign, typeof(BeamPlateAlign));
                                                }
                                        }
                                    }).Distinct();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// 补段。将线间隔串联成无缝衔接的直线。
        /// </summary>
        /// <param name="metaFollowDatas">工具数据</param>
        /// <param name="priorSide">前方向，定义了无缝衔接之直线的方向为“向后”</param>
        public static IEnumerable<MetaFollowData> FillGap(this IEnumerable<MetaFollowData> metaFollowDatas, XYZ priorSide)
        {
            if (metaFollowDatas == null)
            {
                return null;
            }

            try
            {
                var metaFollowDataList = metaFollowDatas.ToList();
                // Data are grouped by source line position through LinePositionEqualityComparer,
                // so each group lies along one source line.
                var groupedList = metaFollowDataList.GroupBy(metaFollowData => metaFollowData.SourceLine, new LinePositionEqualityComparer(false)).ToList();

                groupedList.ForEach(dataGroupBySourceLine=>
                {
                    var sourceLine = dataGroupBySourceLine.Key;
                    // The group counts as reversed when the source line's second end lies nearer
                    // to priorSide than its first end.
                    var isReversed = (sourceLine.GetEndPoint(1).DistanceTo(priorSide) < sourceLine.GetEndPoint(0).DistanceTo(priorSide));

                    var groupedList1 = dataGroupBySourceLine.ToList();
                    // Within a group, runs are ordered by AverageOffset, and the neighbour
                    // comparisons below depend on this order.
                    groupedList1.Sort((data1,data2)=> data1.AverageOffset.CompareTo(data2.AverageOffset));

                    if (!isReversed)
                    {
                        for (int runNumber = 0; runNumber < groupedList1.Count; runNumber++)
                        {
                            // The first run is stretched back to the source line's start if it
                            // stops short of it.
                            if (runNumber == 0)
                            {
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[0].IsAlmostEqualTo(groupedList1[runNumber].SourceLineEndPoints[0]))
                                {
                                    groupedList1[runNumber].ExtendTo(groupedList1[runNumber].SourceLineEndPoints[0], null);
                                }
                            }
                            else
                            {
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[0].IsAlmostEqualTo(groupedList1[runNumber - 1].SortedSourceSegmentEndPoints[1]))
                                {
                                    groupedList1[runNumber].ExtendTo(groupedList1[runNumber - 1].SortedSourceSegmentEndPoints[1], null);
                                }
                            }

                            // A group of one run passes both this check and the first-run check,
                            // so it is stretched at both ends.
                            if (runNumber == groupedList1.Count - 1)
                            {
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[1].IsAlmostEqualTo(groupedList1[runNumber].SourceLineEndPoints[1]))
                                {
                                    groupedList1[runNumber].ExtendTo(null, groupedList1[runNumber].SourceLineEndPoints[1]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reversed case: each run's end is pushed forward to the next run's
                        // segment start instead. With the same segments, the first run's target
                        // end moves to the point above 5.
                        for (int runNumber = 0; runNumber < groupedList1.Count; runNumber++)
                        {
                            if (runNumber == 0)
                            {
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[0].IsAlmostEqualTo(groupedList1[runNumber].SourceLineEndPoints[0]))
                                {
                                    groupedList1[runNumber].ExtendTo(groupedList1[runNumber].SourceLineEndPoints[0], null);
                                }
                            }

                            if (runNumber == groupedList1.Count - 1)
                            {
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[1].IsAlmostEqualTo(groupedList1[runNumber].SourceLineEndPoints[1]))
                                {
                                    groupedList1[runNumber].ExtendTo(null, groupedList1[runNumber].SourceLineEndPoints[1]);
                                }
                            }
                            else
                            {
                                // Every run but the last closes the gap to its successor, and the
                                // last one reaches the source line's end.
                                if (!groupedList1[runNumber].SortedSourceSegmentEndPoints[1].IsAlmostEqualTo(groupedList1[runNumber + 1].SortedSourceSegmentEndPoints[0]))
                                {
                                    groupedList1[runNumber].ExtendTo(null, groupedList1[runNumber + 1].SortedSourceSegmentEndPoints[0]);
                                }
                            }
                        }
                    }

                });

                // The list built before grouping is returned, holding the same objects that
                // ExtendTo has just changed.
                return metaFollowDataList;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
