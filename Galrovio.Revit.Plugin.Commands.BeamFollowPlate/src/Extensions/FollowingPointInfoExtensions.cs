/*
 * Builds FollowingLineInfo segments from pairs of FollowingPointInfo, where each point info pairs
 * a point on a beam line with a point on a plate face. Two points form a segment only when their
 * beam lines coincide by position. When the two points lie on different faces,
 * TryReplaceFaceWrapper re-projects a point onto the other face along the probe from its face
 * point towards its beam-line point. TryFormLineWith then keeps the candidate with the higher
 * average elevation.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Datas;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Services;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class FollowingPointInfoExtensions
    {
        //尝试由点组成线：两点的梁线位置相同才可成线
        public static bool TryFormLineWith(this FollowingPointInfo sourcePointInfo, FollowingPointInfo targetPointInfo, out FollowingLineInfo result)
        {
            try
            {
                // If the beam lines differ by position, no segment is formed and the method falls
                // through to return false.
                if (new LinePositionEqualityComparer().Equals(sourcePointInfo.BeamLineWrapper.Line, targetPointInfo.BeamLineWrapper.Line))
                {
                    //如果两点都和同一个Plate相交
                    if (sourcePointInfo.PlateFaceWrapper.Equals(targetPointInfo.PlateFaceWrapper))
                    {
                        result = FollowingLineInfo.Create(sourcePointInfo, targetPointInfo);
                        return result != null;
                    }
                    //如果不属于同一个plate
                    else
                    {
                        // Each point is tried on the other point's face, and both calls run so
                        // that both candidates are available for comparison below.
                        bool shouldReplaceSource = TryReplaceFaceWrapper(sourcePointInfo, targetPointInfo.PlateFaceWrapper, out var fixedSourcePointInfo);
                        bool shouldReplaceTarget = TryReplaceFaceWrapper(targetPointInfo, sourcePointInfo.PlateFaceWrapper, out var fixedTargetPointInfo);
                        if (!shouldReplaceSource && !shouldReplaceTarget)
                        {
                            //BAD 如果source和target都无法成功替换FaceWrapper
                            result = null;
                            return false;
                        }
                        if (shouldReplaceSource && shouldReplaceTarget)
                        {
                            //如果source和target都可以成功替换FaceWrapper
                            var resultSource = FollowingLineInfo.Create(fixedSourcePointInfo, targetPointInfo);
                            var resultTarget = FollowingLineInfo.Create(sourcePointInfo, fixedTargetPointInfo);
                            if (resultSource != null && resultTarget != null)
                            {
                                // When both projections produce segments, the one with the higher
                                // AverageElevation is chosen; on a tie, resultSource is kept.
                                result = resultTarget.AverageElevation > resultSource.AverageElevation ? resultTarget : resultSource;
                            }
                            else
                            {
                                result = resultSource ?? resultTarget;
                            }
                            return result != null;
                        }
                        // Exactly one projection succeeded at this point, so only that candidate
                        // is built.
                        result = shouldReplaceSource ? FollowingLineInfo.Create(fixedSourcePointInfo, targetPointInfo) : FollowingLineInfo.Create(sourcePointInfo, fixedTargetPointInfo);
                        return result != null;
                    }
                }
                result = null;
                return false;
            }
            catch (Exception exception)
            {
                // Any exception, including one from the comparer or from Create, is reported as
                // failure with a null result instead of propagating.
                result = null;
                return false;
            }
        }

        public static bool TryReplaceFaceWrapper(this FollowingPointInfo pointInfo, PlateFaceWrapper plateFaceWrapper, out FollowingPointInfo resultPointInfo)
        {
            if (pointInfo == null || plateFaceWrapper == null)
            {
                resultPointInfo = null;
                return false;
            }
            Line probeLine;
            try
            {
                // The probe runs from the face point towards the beam-line point, so the
                // projection onto the other face follows the same direction.
                probeLine = Line.CreateBound(pointInfo.PointOnPlateFace, pointInfo.PointOnBeamLine);
            }
            //点已经重合
            catch (Exception exception)
            {
                // When the two points coincide, CreateBound cannot make a line between them, so a
                // vertical probe through the face point is used instead.
                probeLine = Line.CreateBound(pointInfo.PointOnPlateFace, pointInfo.PointOnPlateFace + XYZ.BasisZ);
            }
            // Making the probe unbound lets it reach the new face anywhere along its direction, on
            // either side of the original points.
            probeLine.MakeUnbound();
            var onPlateFaceIntersectPoint = plateFaceWrapper.Face.GetJointsWith(probeLine)?.FirstOrDefault();
            if (onPlateFaceIntersectPoint != null)
            {
                // The beam-line point and the beam line are kept, and only the face point and the
                // face are replaced.
                resultPointInfo = new FollowingPointInfo(pointInfo.PointOnBeamLine, pointInfo.BeamLineWrapper, onPlateFaceIntersectPoint, plateFaceWrapper);
                return true;
            }
            resultPointInfo = null;
            return false;
        }
    }
}
