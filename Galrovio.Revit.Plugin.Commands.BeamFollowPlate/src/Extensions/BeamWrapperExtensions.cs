/*
 * Returns the bottom or top reference geometry of a BeamWrapper, chosen by a BeamPlateAlign value,
 * so callers can handle both alignments through one code path. Each method returns null for a null
 * wrapper and throws InvalidEnumArgumentException for any value other than BottomToBottom or
 * TopToTop.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions {
  internal static class BeamWrapperExtensions {
    #region Extensions
    /// <summary>
    /// The Select is deferred, so each enumeration of the result creates new BeamLineWrapper
    /// objects. Each one pairs a line with the wrapper it came from. A null wrapper gives null
    /// rather than an empty sequence, so callers must check for null before enumerating.
    /// </summary>
    public static IEnumerable<BeamLineWrapper> GetBeamLineWrappers(this BeamWrapper beamWrapper, BeamPlateAlign beamPlateAlign) {
      if (beamWrapper == null) {
        return null;
      }
      switch (beamPlateAlign) {
        case BeamPlateAlign.BottomToBottom:
          return beamWrapper.BottomLines.Select(beamLine => new BeamLineWrapper(beamLine, beamWrapper));
        case BeamPlateAlign.TopToTop:
          return beamWrapper.TopLines.Select(beamLine => new BeamLineWrapper(beamLine, beamWrapper));
        default:
          throw new InvalidEnumArgumentException(nameof(beamPlateAlign), (int) beamPlateAlign, typeof(BeamPlateAlign));
      }
    }
    /// <summary>
    /// Returns the wrapper's LongestBottomLine or LongestTopLine as it stands. No line is computed
    /// or compared here.
    /// </summary>
    public static Line GetLongestRefLine(this BeamWrapper beamWrapper, BeamPlateAlign beamPlateAlign) {
      if (beamWrapper == null) {
        return null;
      }
      switch (beamPlateAlign) {
        case BeamPlateAlign.BottomToBottom:
          return beamWrapper.LongestBottomLine;
        case BeamPlateAlign.TopToTop:
          return beamWrapper.LongestTopLine;
        default:
          throw new InvalidEnumArgumentException(nameof(beamPlateAlign), (int) beamPlateAlign, typeof(BeamPlateAlign));
      }
    }
    /// <summary>
    /// Returns the wrapper's BottomLinesJustToZ0 or TopLinesJustToZ0 collection unchanged.
    /// </summary>
    public static IEnumerable<Line> GetRefLinesJustToZ0(this BeamWrapper beamWrapper, BeamPlateAlign beamPlateAlign) {
      if (beamWrapper == null) {
        return null;
      }
      switch (beamPlateAlign) {
        case BeamPlateAlign.BottomToBottom:
          return beamWrapper.BottomLinesJustToZ0;
        case BeamPlateAlign.TopToTop:
          return beamWrapper.TopLinesJustToZ0;
        default:
          throw new InvalidEnumArgumentException(nameof(beamPlateAlign), (int) beamPlateAlign, typeof(BeamPlateAlign));
      }
    }
    #endregion Extensions
  }
}
