/*
 * Links a point on a beam line to its matching point on a plate face. Elevation is derived lazily
 * as the distance between the two points, and Offset as the distance from the beam line's first
 * endpoint, each cached after its first computation.
 */
using System;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Infos {
  internal class FollowingPointInfo {
    #region Private Fields
    private double?   _elevation;
    private double?   _offset;
    #endregion Private Fields

    #region Public Constructor
    /// <summary>
    /// All four arguments are required, and any null throws ArgumentNullException. This keeps the
    /// derived distances from hitting null points.
    /// </summary>
    public FollowingPointInfo( XYZ          pointOnBeamLine, BeamLineWrapper  beamLineWrapper,
                               XYZ          pointOnPlateFace, PlateFaceWrapper plateFaceWrapper) {
      PointOnBeamLine   = pointOnBeamLine   ?? throw new ArgumentNullException(nameof(pointOnBeamLine));
      BeamLineWrapper   = beamLineWrapper   ?? throw new ArgumentNullException(nameof(beamLineWrapper));
      PointOnPlateFace  = pointOnPlateFace  ?? throw new ArgumentNullException(nameof(pointOnPlateFace));
      PlateFaceWrapper  = plateFaceWrapper  ?? throw new ArgumentNullException(nameof(plateFaceWrapper));
    }
    #endregion Public Constructor

    #region Instance Properties
    public BeamLineWrapper  BeamLineWrapper   { get; }
    /// <summary>
    /// The distance is unsigned, so a plate above or below the beam gives the same value. For
    /// example, a plate point at (0,0,5) and a beam point at (0,0,2) give 3.
    /// </summary>
    public double           Elevation         => _elevation ?? (_elevation = PointOnPlateFace?.DistanceTo(PointOnBeamLine)) ?? -1;
    /// <summary>
    /// The distance is measured from BeamLineWrapper.EndPoints[0], so points at equal distance on
    /// either side of that endpoint get the same Offset.
    /// </summary>
    public double           Offset            => _offset    ?? (_offset    = PointOnBeamLine.DistanceTo(BeamLineWrapper.EndPoints[0])) ?? -1;
    public PlateFaceWrapper PlateFaceWrapper  { get; }
    public XYZ              PointOnBeamLine   { get; }
    public XYZ              PointOnPlateFace  { get; }
    #endregion Instance Properties
  }
}
