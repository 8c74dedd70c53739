/*
 * Describes one piece of following work: a source beam and its line, plus the target line and the
 * plate faces it lies on. Derived geometry is computed lazily and cached in the private fields,
 * with each value built on the ones before it. The chain runs from the source end points, to
 * target end points ordered toward the source start, to the source segment under them, and then to
 * elevation and offset. Every setter and AddTargetPlate calls Refresh, which clears all caches so
 * the next read recomputes from the new inputs, and each returns this so calls can be chained.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Datas
{
    /// <summary>
    ///  元数据
    /// </summary>
    internal class MetaFollowData
    {
        /// <summary>
        /// The cache fields below are null until their property is first read, and Refresh resets
        /// them.
        /// </summary>
        private double? _averageElevation;

        private double? _averageOffset;

        private Line _justifiedTargetLine;

        private XYZ[] _sortedSourceSegmentEndPoints;

        private XYZ[] _sortedTargetLineEndPoints;

        private XYZ[] _sourceLineEndPoints;

        private Line _sourceSegment;

        private IEnumerable<PlateWrapper> _targetPlateWrappers;

        public MetaFollowData(BeamWrapper sourceBeamWrapper, Line sourceLine, IEnumerable<PlateFaceWrapper> targetPlateFaceWrappers, Line targetLine)
        {
            SourceBeamWrapper = sourceBeamWrapper;

            SourceLine = sourceLine;

            // Copied into a list so AddTargetPlate can append to it later.
            TargetPlateFaceWrappers = targetPlateFaceWrappers.ToList();

            TargetLine = targetLine;
        }

        /// <summary>
        /// Leaves all inputs null, so the setters must supply SourceLine and TargetLine before any
        /// derived property is read.
        /// </summary>
        public MetaFollowData()
        {
        }

        /// <summary>
        ///  平均高度
        /// </summary>
        public double AverageElevation
        {
            get
            {
                // Vertical gap between the source segment midpoint and the target line midpoint.
                // For example, midpoints at Z 3 and Z 0 give 3, so the value is positive when the
                // source lies above.
                return _averageElevation ?? (_averageElevation =
                    (SourceSegment.GetMidPoint().Z - TargetLine.GetMidPoint().Z)) ?? -1;
            }
        }

        /// <summary>
        ///  平均偏移
        /// </summary>
        public double AverageOffset
        {
            get
            {
                // Straight-line distance from the source line's start point to the midpoint of the
                // source segment.
                return _averageOffset ?? (_averageOffset =
                    (SourceSegment.GetMidPoint().DistanceTo(SourceLineEndPoints[0]))) ?? -1;
            }
        }

        /// <summary>
        /// 调整后的目标线（与源线对齐）
        /// </summary>
        public Line JustifiedTargetLine
        {
            get
            {
                if (_justifiedTargetLine == null)
                {
                    // Reuses TargetLine when sorting kept its order; otherwise a reversed line is
                    // built so that its start faces the source start.
                    if (SortedTargetLineEndPoints[0].IsAlmostEqualTo(TargetLine.GetEndPoint(0)) && SortedTargetLineEndPoints[1].IsAlmostEqualTo(TargetLine.GetEndPoint(1)))
                    {
                        // 若原目标线与最终方向一致，那么判断为不需要变换
                        _justifiedTargetLine = TargetLine;
                    }
                    else
                    {
                        // 否则判断为需要变换，即创建新的目标线
                        _justifiedTargetLine = Line.CreateBound(SortedTargetLineEndPoints[0], SortedTargetLineEndPoints[1]);
                    }
                }
                return _justifiedTargetLine;
            }
        }

        /// <summary>
        ///  排序后的源投影段端点集合
        /// </summary>
        public XYZ[] SortedSourceSegmentEndPoints
        {
            get
            {
                if (_sortedSourceSegmentEndPoints == null)
                {
                    // Vertical lines through each sorted target end point, made unbound so they
                    // have no length limit.
                    Line targetLineFrom = Line.CreateBound(SortedTargetLineEndPoints[0], SortedTargetLineEndPoints[0].Add(XYZ.BasisZ));
                    targetLineFrom.MakeUnbound();
                    Line targetLineTo = Line.CreateBound(SortedTargetLineEndPoints[1], SortedTargetLineEndPoints[1].Add(XYZ.BasisZ));
                    targetLineTo.MakeUnbound();
                    // The segment end points follow the target order, so pointFrom pairs with the
                    // target end nearest the source start.
                    XYZ pointFrom = targetLineFrom.GetJointWith(SourceLine, true);
                    XYZ pointTo = targetLineTo.GetJointWith(SourceLine, true);
                    _sortedSourceSegmentEndPoints = new[] { pointFrom, pointTo };
                }

                return _sortedSourceSegmentEndPoints;
            }
        }

        /// <summary>
        ///  排序后的目标线端点集合
        /// </summary>
        public XYZ[] SortedTargetLineEndPoints
        {
            get
            {
                if (_sortedTargetLineEndPoints == null)
                {
                    XYZ originalEndPointFrom = TargetLine.GetEndPoint(0);
                    XYZ originalEndPointTo = TargetLine.GetEndPoint(1);

                    // Distances are compared in plan, with Z dropped by JustToZ0. For example,
                    // with source start (0,0,3) and target (10,0,0)-(0,0,0), the end is 0 away and
                    // the start is 10 away, so the order becomes (0,0,0),(10,0,0). Equal distances
                    // keep the original order.
                    _sortedTargetLineEndPoints = originalEndPointTo.JustToZ0().DistanceTo(SourceLineEndPoints[0].JustToZ0()) < originalEndPointFrom.JustToZ0().DistanceTo(SourceLineEndPoints[0].JustToZ0()) ?
                        new[] { originalEndPointTo, originalEndPointFrom } : new[] { originalEndPointFrom, originalEndPointTo };
                }

                return _sortedTargetLineEndPoints;
            }
        }

        /// <summary>
        ///  主框架构件包装
        /// </summary>
        public BeamWrapper SourceBeamWrapper { get; private set; }

        /// <summary>
        ///  源线
        /// </summary>
        public Line SourceLine { get; private set; }

        /// <summary>
        ///  源线端点集合
        /// </summary>
        public XYZ[] SourceLineEndPoints
        {
            get
            {
                // Index 0 is the start and index 1 is the end of SourceLine; the sorting above
                // measures from index 0.
                return _sourceLineEndPoints ?? (_sourceLineEndPoints = new[]
                    { SourceLine.GetEndPoint(0), SourceLine.GetEndPoint(1) });
            }
        }

        /// <summary>
        ///  源投影段
        /// </summary>
        public Line SourceSegment
        {
            get
            {
                // Line.CreateBound throws if the two end points are too close, so a degenerate
                // projection fails here.
                return _sourceSegment ?? (_sourceSegment = Line.CreateBound(SortedSourceSegmentEndPoints[0], SortedSourceSegmentEndPoints[1]));
            }
        }

        /// <summary>
        ///  目标线
        /// </summary>
        public Line TargetLine { get; private set; }

        /// <summary>
        ///  目标板面包装集合
        /// </summary>
        public List<PlateFaceWrapper> TargetPlateFaceWrappers { get; private set; }

        /// <summary>
        ///  目标板包装集合
        /// </summary>
        public IEnumerable<PlateWrapper> TargetPlateWrappers
        {
            get
            {
                // Distinct uses PlateWrapper's equality, so several faces that share one plate
                // wrapper yield that wrapper only once.
                return _targetPlateWrappers ?? (_targetPlateWrappers =
                    TargetPlateFaceWrappers.Select(plateFaceWrapper => plateFaceWrapper.PlateWrapper).Distinct());
            }
        }

        /// <summary>
        ///  添加目标板面
        /// </summary>
        /// <param name="plateFaceWrapper">目标板面包装</param>
        /// <returns></returns>
        public MetaFollowData AddTargetPlate(PlateFaceWrapper plateFaceWrapper)
        {
            // Allows faces to be added after the parameterless constructor, where the list starts
            // null.
            if (TargetPlateFaceWrappers == null)
            {
                TargetPlateFaceWrappers = new List<PlateFaceWrapper>();
            }
            TargetPlateFaceWrappers.Add(plateFaceWrapper);
            // Clears every cache, including the cached plate sequence, which would otherwise miss
            // the new face.
            Refresh();
            return this;
        }

        public MetaFollowData SetSourceBeam(BeamWrapper beamWrapper)
        {
            this.SourceBeamWrapper = beamWrapper;
            Refresh();
            return this;
        }

        /// <summary>
        ///  设置源线
        /// </summary>
        /// <param name="sourceLine">源线</param>
        /// <returns></returns>
        public MetaFollowData SetSourceLine(Line sourceLine)
        {
            SourceLine = sourceLine;
            // A new source line changes every derived value, so all caches are cleared.
            Refresh();
            return this;
        }

        /// <summary>
        ///  设置目标线
        /// </summary>
        /// <param name="targetLine">目标线</param>
        /// <returns></returns>
        public MetaFollowData SetTargetLine(Line targetLine)
        {
            TargetLine = targetLine;
            // TargetLine feeds the sorted ends, the segment and the elevation, all of which
            // Refresh drops.
            Refresh();
            return this;
        }

        /// <summary>
        ///  设置目标板面包装集合
        /// </summary>
        /// <param name="plateFaceWrappers">目标板面包装集合</param>
        /// <returns></returns>
        public MetaFollowData SetTargetPlateWrappers(IEnumerable<PlateFaceWrapper> plateFaceWrappers)
        {
            TargetPlateFaceWrappers = plateFaceWrappers.ToList();
            Refresh();
            return this;
        }

        /// <summary>
        /// Resets all eight cache fields to null and leaves the inputs as they are.
        /// </summary>
        private void Refresh()
        {
            _sourceSegment = null;
            _sortedSourceSegmentEndPoints = null;
            _sortedTargetLineEndPoints = null;
            _sourceLineEndPoints = null;
            _averageElevation = null;
            _averageOffset = null;
            _targetPlateWrappers = null;
            _justifiedTargetLine = null;
        }
    }
}
