/*
 * Extension methods that narrow, order and pair sequences of FollowingPointInfo. FindCandidates
 * picks FindTopMost or FindBottomMost from the alignment; each groups points whose PointOnBeamLine
 * match under XYZEqualityComparer and keeps the one whose PointOnPlateFace is highest or lowest.
 * SortByDistance orders points by where their beam-line point projects onto a ruler line, and
 * HandInHand turns the pairs that Adjoin yields into FollowingLineInfo values. Every method
 * answers null input with null rather than an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    static class FollowingPointInfosExtension
    {
        /// <summary>
        /// Only TopToTop and BottomToBottom are handled; any other value throws
        /// InvalidEnumArgumentException at call time, before any grouping runs.
        /// </summary>
        public static IEnumerable<FollowingPointInfo> FindCandidates(this IEnumerable<FollowingPointInfo> followingPointInfos, BeamPlateAlign beamPlateAlign)
        {
            if (followingPointInfos == null)
            {
                return null;
            }

            try
            {
                switch (beamPlateAlign)
                {
                    case BeamPlateAlign.TopToTop:
                        {
                            return FindTopMost(followingPointInfos);
                        }
                    case BeamPlateAlign.BottomToBottom:
                        {
                            return FindBottomMost(followingPointInfos);
                        }
                    default:
                        {
                            throw new InvalidEnumArgumentException("beamPlateAlign", (int)beamPlateAlign, typeof(BeamPlateAlign));
                        }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IEnumerable<FollowingPointInfo> FindTopMost(this IEnumerable<FollowingPointInfo> followingPointInfos)
        {
            if (followingPointInfos == null)
            {
                return null;
            }

            try
            {
                // The query is lazy, so grouping and MaxElement errors surface when the caller
                // enumerates the result, outside this try. Example: two infos over the same beam
                // point with plate Z of 3 and 5 form one group, and the Z 5 one is kept.
                return followingPointInfos?.GroupBy(followingPointInfo => followingPointInfo.PointOnBeamLine, new XYZEqualityComparer())
                    .Select(
                        group => group.ToList().MaxElement(info => info.PointOnPlateFace.Z)
                    );
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IEnumerable<FollowingPointInfo> FindBottomMost(this IEnumerable<FollowingPointInfo> followingPointInfos)
        {
            if (followingPointInfos == null)
            {
                return null;
            }

            try
            {
                // Same grouping as FindTopMost, keeping the lowest plate-face point; with plate Z
                // of 3 and 5 over one beam point, the Z 3 info survives.
                return followingPointInfos?.GroupBy(followingPointInfo => followingPointInfo.PointOnBeamLine, new XYZEqualityComparer())
                    .Select(
                        group => group.ToList().MinElement(info => info.PointOnPlateFace.Z)
                    );
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IEnumerable<FollowingLineInfo> HandInHand(this IEnumerable<FollowingPointInfo> followingPointInfos)
        {
            if (followingPointInfos == null)
            {
                return null;
            }

            try
            {
                // A pair whose TryFormLineWith fails maps to null and is dropped by the Where
                // below, so the result can hold fewer lines than there were pairs.
                return followingPointInfos.Adjoin((pointInfo1, pointInfo2) =>
                {
                    FollowingLineInfo followingLineInfo;
                    if (!pointInfo1.TryFormLineWith(pointInfo2, out followingLineInfo))
                    {
                        return null;
                    }

                    return followingLineInfo;
                })?.Where(followingLineInfo => followingLineInfo != null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static IEnumerable<FollowingPointInfo> SortByDistance(this IEnumerable<FollowingPointInfo> followingPointInfos, Autodesk.Revit.DB.Line ruler)
        {
            // A missing ruler yields null, the same as a missing sequence.
            if (followingPointInfos == null || ruler==default(Autodesk.Revit.DB.Line))
            {
                return null;
            }

            try
            {
                // Distances are measured from the ruler's first end point, so the sort runs from
                // that end outward.
                var origin = ruler.GetEndPoint(0);
                // Copying to a list leaves the caller's sequence in its order, and this result is
                // materialized, unlike the lazy results above.
                var sortedInfos = followingPointInfos.ToList();
                // List.Sort is not stable, so infos with equal projected distances may come out in
                // any order.
                sortedInfos.Sort((info1, info2) =>
                {
                    return ruler.Project(info1.PointOnBeamLine, false).DistanceTo(origin)
                        .CompareTo(ruler.Project(info2.PointOnBeamLine, false).DistanceTo(origin));
                });
                return sortedInfos;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
