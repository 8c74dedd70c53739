/*
 * ExtendTo moves the ends of a MetaFollowData's target line. It drops a vertical line through each
 * given point onto TargetLine with GetJointWith, keeps the current sorted end where a point is
 * null, and replaces the target line only when an end has moved. It mutates and returns the same
 * object.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;

using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Commands.Datas;



using System;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Extensions
{
    internal static class MetaFollowDataExtensions
    {
        public static MetaFollowData ExtendTo(this MetaFollowData metaFollowData, XYZ start, XYZ end)
        {
            if (metaFollowData == null)
            {
                return null;
            }

            try
            {
                var sourceStart = metaFollowData.SortedTargetLineEndPoints[0];
                var sourceEnd = metaFollowData.SortedTargetLineEndPoints[1];
                var targetStart = (start != null) ? Line.CreateBound(start, start.Add(XYZ.BasisZ)).GetJointWith(metaFollowData.TargetLine,false) : sourceStart;
                var targetEnd = (end != null) ? Line.CreateBound(end, end.Add(XYZ.BasisZ)).GetJointWith(metaFollowData.TargetLine, false) : sourceEnd;

                // A null joint counts as unchanged, as does a joint almost equal to the current
                // end, so the line is rebuilt only for a real move.
                if (!(targetStart?.IsAlmostEqualTo(sourceStart) ?? true) || !(targetEnd?.IsAlmostEqualTo(sourceEnd) ?? true))
                {
                    metaFollowData.SetTargetLine(Line.CreateBound(targetStart,targetEnd));
                }
                return metaFollowData;
            }
            catch (Exception)
            {
                // Any failure is swallowed and the object is returned as it stands, so callers get
                // no exception from this method.
                return metaFollowData;
            }
               

        }
    }
    



}
