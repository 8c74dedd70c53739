/*
 * Holds the state of one beam-follows-plate run. The constructor sorts the selection into beams
 * and plates through BeamFollowPlateUtils and wraps each one, and the options decide which plate
 * faces the beams follow. The wrapper sequences are deferred LINQ queries, so wrappers are created
 * when the sequences are enumerated. MayDoFollow tells callers whether both kinds of element were
 * found before the faces are asked for.
 */
using Autodesk.Revit.DB;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Utils;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Contexts
{
    /// <summary>
    ///  梁随板命令上下文
    /// </summary>
    internal class BeamFollowPlateCommandContext
    {
        private IEnumerable<PlateFaceWrapper> _plateFaceWrappers;

        /// <summary>
        /// 创建梁随板命令上下文实例
        /// </summary>
        /// <param name="options">操作选项</param>
        /// <param name="selectedElements">选中元素</param>
        public BeamFollowPlateCommandContext(BeamFollowPlateCommandOptions options, IEnumerable<Element> selectedElements)
        {
            this.Options = options;

            // 识别梁和板
            List<FamilyInstance> beams;
            List<Element> plates;
            BeamFollowPlateUtils.RecognizeBeamsAndPlates(selectedElements, out beams, out plates);

            // If the recognizer gives a null list, the wrapper sequence stays null; MayDoFollow
            // and SelectionCount allow for that.
            BeamWrappers = beams?.Select(beam => new BeamWrapper(beam));

            PlateWrappers = plates?.Select(plate => new PlateWrapper(plate));
        }

        /// <summary>
        /// 梁包装集合
        /// </summary>
        public IEnumerable<BeamWrapper> BeamWrappers { get; }

        /// <summary>
        /// Built on first read and then cached. TopToTop uses each plate's upward planar faces and
        /// any other alignment uses its downward ones, with each face paired with its plate
        /// wrapper.
        /// </summary>
        public IEnumerable<PlateFaceWrapper> FollowedPlateFaceWrappers => _plateFaceWrappers ??
            (_plateFaceWrappers = this.Options.SelectedBeamPlateAlign == BeamPlateAlign.TopToTop
                ? PlateWrappers.SelectMany(plateWrapper => plateWrapper.UpwardsPlanarFaces.Select(upPlanarFace => new PlateFaceWrapper(upPlanarFace, plateWrapper)))
                : PlateWrappers.SelectMany(plateWrapper => plateWrapper.DownwardsPlanarFaces.Select(downPlanarFace => new PlateFaceWrapper(downPlanarFace, plateWrapper))));

        /// <summary>
        /// 是否满足跟随处理条件
        /// </summary>
        public bool MayDoFollow
        {
            get
            {
                // Compared with true so that a null sequence reads as false instead of failing.
                return this.BeamWrappers?.Any() == true && this.PlateWrappers?.Any() == true;
            }
        }

        /// <summary>
        /// 操作选项
        /// </summary>
        public BeamFollowPlateCommandOptions Options { get; }

        public IEnumerable<PlateWrapper> PlateWrappers { get; }

        /// <summary>
        /// 被选择实例个数
        /// </summary>
        public int SelectionCount => (this.BeamWrappers?.Count() + this.PlateWrappers?.Count()) ?? 0;
    }
}
