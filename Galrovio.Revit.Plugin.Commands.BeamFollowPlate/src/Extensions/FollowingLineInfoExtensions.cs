/*
 * Decides whether two FollowingLineInfo segments can be merged. Both tests require beam lines that
 * are equal in position under LinePositionEqualityComparer and target lines whose Intersect result
 * is Overlap, Subset, Superset or Equal. CanMergeAsOneWith also requires the same
 * PlateFaceWrapper.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Infos;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions {
  internal static class FollowingLineInfoExtensions {
    #region Extensions
    /// <summary>
    /// A null argument returns false. A Disjoint intersection also returns false. Any exception,
    /// such as calling Intersect on a TargetLine that is null because its creation failed, gives
    /// false instead of propagating.
    /// </summary>
    public static bool CanMergeAsFollowDataWith(this FollowingLineInfo lineInfo1, FollowingLineInfo lineInfo2) {
      if (lineInfo1 == null || lineInfo2 == null) {
        return false;
      }
      try {
        return new LinePositionEqualityComparer().Equals(lineInfo1.BeamLineWrapper.Line, lineInfo2.BeamLineWrapper.Line)
            && new[] {SetComparisonResult.Overlap, SetComparisonResult.Subset, SetComparisonResult.Superset, SetComparisonResult.Equal}.Contains(lineInfo1.TargetLine.Intersect(lineInfo2.TargetLine));
      }
      catch (Exception) {
        return false;
      }
    }
    /// <summary>
    /// This test is the same as CanMergeAsFollowDataWith plus the PlateFaceWrapper equality, so any
    /// pair that passes here also passes there.
    /// </summary>
    public static bool CanMergeAsOneWith(this FollowingLineInfo lineInfo1, FollowingLineInfo lineInfo2) {
      if (lineInfo1 == null || lineInfo2 == null) {
        return false;
      }
      try {
        return new LinePositionEqualityComparer().Equals(lineInfo1.BeamLineWrapper.Line, lineInfo2.BeamLineWrapper.Line)
            && lineInfo1.PlateFaceWrapper.Equals(lineInfo2.PlateFaceWrapper)
            && new[] {SetComparisonResult.Overlap, SetComparisonResult.Subset, SetComparisonResult.Superset, SetComparisonResult.Equal}.Contains(lineInfo1.TargetLine.Intersect(lineInfo2.TargetLine));
      }
      catch (Exception) {
        return false;
      }
    }
    #endregion Extensions
  }
}
