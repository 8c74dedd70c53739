/*
 * Joins two FollowingPointInfo endpoints that share a beam line and plate face into one segment.
 * Values derived from the endpoints are cached on first access: the average elevation and offset,
 * the shared wrappers and the bound Line between the two plate-face points. Create is the
 * non-throwing way to build one, returning null when validation fails.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Comparers;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Infos {
  internal class FollowingLineInfo {
    #region Private Fields
    private double?           _averageElevation;
    private double?           _averageOffset;
    private BeamLineWrapper   _beamLineWrapper;
    private PlateFaceWrapper  _plateFaceWrapper;
    private Line              _targetLine;
    #endregion Private Fields

    #region Public Constructor
    /// <summary>
    /// Beam lines are compared by position through LinePositionEqualityComparer, not by reference.
    /// Plate faces are compared with Equals. A mismatch in either throws ArgumentException, and a
    /// null endpoint throws ArgumentNullException.
    /// </summary>
    public FollowingLineInfo(FollowingPointInfo startFollowingPointInfo, FollowingPointInfo endFollowingPointInfo) {
      if (startFollowingPointInfo == null) {
        throw new ArgumentNullException(nameof(startFollowingPointInfo));
      }
      if (endFollowingPointInfo == null) {
        throw new ArgumentNullException(nameof(endFollowingPointInfo));
      }
      if (!new LinePositionEqualityComparer().Equals(startFollowingPointInfo.BeamLineWrapper.Line,
                                                     endFollowingPointInfo.BeamLineWrapper.Line)) {
        throw new ArgumentException("params startFollowingPointInfo and endFollowingPointInfo must refer to the same BeamLineWrapper");
      }
      if (!startFollowingPointInfo.PlateFaceWrapper.Equals(endFollowingPointInfo.PlateFaceWrapper)) {
        throw new ArgumentException("params startFollowingPointInfo and endFollowingPointInfo must refer to the same PlateFaceWrapper");
      }
      // EndPoints[0] is the start and EndPoints[1] the end. Every property below reads from these
      // two slots.
      EndPoints = new[] {startFollowingPointInfo, endFollowingPointInfo};
    }
    #endregion Public Constructor

    #region Instance Properties
    /// <summary>
    /// This is the mean of the endpoint elevations, computed once and cached. For example,
    /// elevations 2 and 4 give 3.
    /// </summary>
    public double                 AverageElevation => _averageElevation ?? (_averageElevation = (EndPoints[0].Elevation + EndPoints[1].Elevation) / 2) ?? -1;
    public double                 AverageOffset    => _averageOffset    ?? (_averageOffset    = (EndPoints[0].Offset    + EndPoints[1].Offset   ) / 2) ?? -1;
    /// <summary>
    /// The wrapper is taken from the start point. The constructor has already checked that the end
    /// point's beam line matches it by position.
    /// </summary>
    public BeamLineWrapper        BeamLineWrapper  => _beamLineWrapper  ?? (_beamLineWrapper  =  EndPoints[0].BeamLineWrapper);
    public FollowingPointInfo[]   EndPoints        { get; }
    public PlateFaceWrapper       PlateFaceWrapper => _plateFaceWrapper ?? (_plateFaceWrapper =  EndPoints[0].PlateFaceWrapper);
    public Line                   TargetLine {
      get {
        if (_targetLine == null) {
          try {
            // Line.CreateBound throws when the two points are too close together. In that case
            // TargetLine returns null, and because nothing is cached the creation is retried on
            // every access.
            _targetLine = Line.CreateBound(EndPoints[0].PointOnPlateFace, EndPoints[1].PointOnPlateFace);
          }
          catch (Exception) {
            _targetLine = null;
          }
        }
        return _targetLine;
      }
    }
    #endregion Instance Properties

    #region Public Static Functions
    /// <summary>
    /// Returns null instead of throwing when the endpoints are null or do not share a beam line and
    /// plate face.
    /// </summary>
    public static FollowingLineInfo Create(FollowingPointInfo startFollowingPointInfo, FollowingPointInfo endFollowingPointInfo) {
      try {
        return new FollowingLineInfo(startFollowingPointInfo, endFollowingPointInfo);
      }
      catch (Exception) {
        return null;
      }
    }
    #endregion Public Static Functions
  }
}
