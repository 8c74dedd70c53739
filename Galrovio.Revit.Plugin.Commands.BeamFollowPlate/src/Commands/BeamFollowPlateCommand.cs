/*
 * Runs a Revit command that lets the user pick beams and plates and rebuilds each beam so it
 * follows the chosen plate faces. DoJob loops over selection. When the context allows following,
 * it runs three transactions in order: unjoin the plates and beams while recording what each was
 * joined to, replace each beam with new beams and delete the original, then join the new beams to
 * their plates and restore the recorded joins. The loop repeats until a pass produces at least one
 * new beam. A shared BeamsPlatesCacheUtil cache is cleared at each reset point. Options are loaded
 * lazily from a JSON file into a static field and saved when the command finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Braletor.Galrovio.Core.Folders;
using Braletor.Galrovio.Revit.Enums;
using Braletor.Galrovio.Revit.Exceptions;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Extensions;
using Braletor.Galrovio.Revit.Plugin.Commands.Feedback;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Utils;
using Braletor.Galrovio.Revit.Plugin.Commands.Views;
using Braletor.Galrovio.Tools.Extensions;
using Braletor.Galrovio.Tools.IoC.Extensions;
using Braletor.Galrovio.Tools.Storage;
using Braletor.Galrovio.Revit.Plugin.Commands.Wrappers;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using System.IO;

namespace Braletor.Galrovio.Revit.Plugin.Commands.Commands
{
    [Transaction(TransactionMode.Manual)]
    internal partial class BeamFollowPlateCommand : GalrovioRevitCommand, IUIConfig<BeamFollowPlateCommandOptions>
    {
        #region Constructors

        public BeamFollowPlateCommand()
        {
            Container.Singleton(this);
        }

        #endregion

        #region Overrides

        protected override void BeforeCancelled()
        {
            // The same cache clear runs before cancel, restart, undo and UI creation, so a new
            // pass never starts from beam and plate data kept from an earlier one.
            Utils.BeamsPlatesCacheUtil.Clear();

            base.BeforeCancelled();
        }

        protected override void BeforeRestart()
        {
            Utils.BeamsPlatesCacheUtil.Clear();

            base.BeforeRestart();
        }

        protected override void BeforeUndo()
        {
            Utils.BeamsPlatesCacheUtil.Clear();

            base.BeforeUndo();
        }

        protected override Window CreateUI()
        {
            Utils.BeamsPlatesCacheUtil.Clear();

            // The view hands back the config through an out parameter; CommandConfig stays null
            // until this runs, and DoJob and Finished both call it.
            var ui = new BeamFollowPlateCommandView(this, out var commandConfig);
            CommandConfig = commandConfig;

            return ui;
        }

        /// <summary>
        /// These attributes turn the two listed Revit exceptions into translated dialogs; the
        /// ArgumentException handler also asks for a restart.
        /// </summary>
        [TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.InvalidOperationException),
            "The active view is non-graphical and does not support capture of the focus for pick operations.",
            "当前视图不支持此操作")]
        [TaskDialogTranslationExceptionHandler(typeof(Autodesk.Revit.Exceptions.ArgumentException),
            "The input point lies outside of Revit design limits.\r\nParameter name: origin",
            "超出Revit空间范围",
            Restart = true)]
        protected override void DoJob()
        {
            try
            {
                BeamFollowPlateCommandContext context;
                bool done;
                // A selection whose context does not allow following, or a follow that yields no
                // new beam, sends control back to Select.
                do
                {
                    Select(out context);
                    if (context.MayDoFollow)
                    {
                        CommandConfig.Prompt(new[] { "正在进行梁随板..." });

                        // Handle UnJoin geometry for plates and beams.
                        List<Tuple<Element, IEnumerable<Element>, IEnumerable<Element>>> platesJoinedGeometries = null;
                        List<Tuple<ElementId, IEnumerable<Element>, IEnumerable<Element>>> beamsJoinedGeometries = null;
                        // The joins removed here are recorded so they can be restored after the
                        // beams are replaced; errors are reported inside the lambda rather than
                        // thrown out of it.
                        ActiveDocument.QuietTransaction(() =>
                        {
                            try
                            {
                                // A null wrapper sequence becomes a null list, which gives a null
                                // record that the rejoin methods skip.
                                UnJoinPlates(context.PlateWrappers?.ToList(), out platesJoinedGeometries);
                                UnJoinBeams(context.BeamWrappers?.ToList(), out beamsJoinedGeometries);
                            }
                            catch (Exception e)
                            {
                                Error(e);
                            }
                        }, "UnJoin Plate", Utils.BeamsPlatesCacheUtil.Clear);

                        // Follow beams and plates.
                        Dictionary<ElementId, IEnumerable<Tuple<Element, IEnumerable<Element>>>> followedBeamsAndPlates = null;
                        // Unlike the two quiet transactions, no local catch wraps Follow here, so
                        // its exceptions reach the outer catch.
                        HandleJobWithTransaction(() =>
                        {
                            Follow(context, out followedBeamsAndPlates);
                        }, "Follow", Utils.BeamsPlatesCacheUtil.Clear);

                        ActiveDocument.QuietTransaction(() =>
                        {
                            // Join.
                            try
                            {
                                // New beams are joined to the plates they followed first, then
                                // plate joins are restored, then beam joins are moved from each
                                // deleted beam's id onto its replacements.
                                JoinFollowedBeamAndPlates(followedBeamsAndPlates?.SelectMany(keyValuePair => keyValuePair.Value));
                                ReJoinPlates(platesJoinedGeometries);
                                ReJoinBeams(beamsJoinedGeometries, followedBeamsAndPlates);
                            }
                            catch (Exception e)
                            {
                                Error(e);
                            }
                        }, "Join", Utils.BeamsPlatesCacheUtil.Clear);

                        // Example: if the selected beams yield no follow data, the dictionary is
                        // empty, done is false and the user selects again.
                        done = followedBeamsAndPlates?.Any() ?? false;
                    }
                    else
                    {
                        done = false;
                    }
                } while (!done);

                // Reached only after a pass that created at least one new beam.
                StartCommand();
            }
            catch (Exception)
            {
                // The cache is cleared before rethrowing, so the exception handlers above still
                // receive the exception.
                Utils.BeamsPlatesCacheUtil.Clear();
                throw;
            }
        }

        protected override void Finished()
        {
            base.Finished();

            try
            {
                // A failed save is only logged, so the undo state below is still reported.
                OptionsStorage?.Store(Options);
            }
            catch (Exception e)
            {
                Error(string.Format("Fail to local-cache BeamFollowPlate options. {0}", e));
            }

            CommandConfig.ReportUndoSate(CanUndo());
        }

        protected override object GetCommandOptions() => new BeamFollowPlateCommandFeedbackOptions(Options);

        #endregion

        #region Privates

        /// <summary>
        /// 执行梁随板。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="followedBeamsAndPlates">
        /// 被梁随板的梁与梁所随的板。
        /// 若无法执行梁随板则为 <c>null</c>。
        /// </param>
        private void Follow(BeamFollowPlateCommandContext context,
            out Dictionary<ElementId, IEnumerable<Tuple<Element, IEnumerable<Element>>>> followedBeamsAndPlates)
        {
            // A null result tells DoJob and the rejoin step that nothing was followed.
            if (context == null || !context.MayDoFollow)
            {
                followedBeamsAndPlates = null;
                return;
            }

            followedBeamsAndPlates = new Dictionary<ElementId, IEnumerable<Tuple<Element, IEnumerable<Element>>>>();
            // Each follow-data item for a beam can yield one new beam, which is recorded together
            // with the plates that item targets.
            foreach (var beamWrapper in context.BeamWrappers)
            {
                var followedBeamsPlates = new List<Tuple<Element, IEnumerable<Element>>>();

                BeamFollowPlateUtils.GetMetaFollowDatas(beamWrapper, context.FollowedPlateFaceWrappers, Options)?.ToList()
                    .ForEach(metaFollowData =>
                    {
                        var newBeam = BeamFollowPlateUtils.DoFollow(metaFollowData);
                        if (newBeam != null)
                        {
                            followedBeamsPlates.Add(new Tuple<Element, IEnumerable<Element>>(
                                newBeam.Beam, metaFollowData.TargetPlateWrappers.Select(plateWrapper => plateWrapper.Plate)));
                        }
                    });
                // A beam that produced no new beam is neither recorded nor deleted. Example: two
                // follow-data items that each yield a beam give two entries under the old id, and
                // the old beam is deleted.
                if (followedBeamsPlates.Any())
                {
                    // The key is the old beam's id because the element itself is deleted below;
                    // ReJoinBeams matches this id against the records from UnJoinBeams.
                    followedBeamsAndPlates.Add(beamWrapper.Beam.Id, followedBeamsPlates);
                    // The cache replacement runs before Delete, while the old beam is still a
                    // valid element.
                    if (Options.SelectionMode == SelectionMode.MultipleBeams)
                        BeamsPlatesCacheUtil.Replace(beamWrapper.Beam, followedBeamsPlates.Select(tuple => tuple.Item1).ToList());
                    beamWrapper.Beam.Delete();
                }
            }
        }

        /// <summary>
        /// Every new beam is joined with every plate it followed; a null outer sequence or a null
        /// plate sequence is skipped.
        /// </summary>
        private void JoinFollowedBeamAndPlates(IEnumerable<Tuple<Element, IEnumerable<Element>>> followedBeamsAndPlates)
        {
            followedBeamsAndPlates?.ToList()
                .ForEach(followedBeamAndPlates =>
                {
                    followedBeamAndPlates.Item2?.ToList()
                        .ForEach(followedPlate =>
                        {
                            followedBeamAndPlates.Item1.JoinGeometry(followedPlate, true);
                        });
                });
        }

        private void ReJoinBeams(List<Tuple<ElementId, IEnumerable<Element>, IEnumerable<Element>>> beamsJoinedGeometries,
            Dictionary<ElementId, IEnumerable<Tuple<Element, IEnumerable<Element>>>> followedBeamsAndPlates)
        {
            // Only records whose beam id appears among the followed beams are used; their saved
            // joins are applied to each new beam that replaced that beam.
            beamsJoinedGeometries?.ForEach(tuple =>
            {
                if (followedBeamsAndPlates?.ContainsKey(tuple.Item1) ?? false)
                {
                    followedBeamsAndPlates[tuple.Item1]?.Select(t => t.Item1)?.ToList()
                        .ForEach(followedBeam =>
                        {
                            // The IsValidObject filters drop recorded elements that were deleted
                            // after the unjoin.
                            followedBeam.JoinGeometry(tuple.Item2?.Where(cutting => cutting.IsValidObject),
                                tuple.Item3?.Where(cut => cut.IsValidObject), true);
                        });
                }
            });
        }

        private void ReJoinPlates(List<Tuple<Element, IEnumerable<Element>, IEnumerable<Element>>> platesJoinedGeometries)
        {
            platesJoinedGeometries?.ForEach(tuple =>
            {
                var plate = tuple.Item1;
                // The same validity filter is applied here, because the model changed between the
                // unjoin and this rejoin.
                var joinedPlates = tuple.Item2?.Where(e => e.IsValidObject);
                var joinedOpenings = tuple.Item3?.Where(e => e.IsValidObject);
                plate.JoinGeometry(joinedPlates, joinedOpenings, true);
            });
        }

        /// <summary>
        /// Records store the beam's id rather than the element, because Follow may delete the beam
        /// before the rejoin.
        /// </summary>
        private void UnJoinBeams(List<BeamWrapper> beamWrappers, out List<Tuple<ElementId, IEnumerable<Element>, IEnumerable<Element>>> beamsJoinedGeometries)
        {
            if (beamWrappers == null)
            {
                beamsJoinedGeometries = null;
                return;
            }
            var geometries = new List<Tuple<ElementId, IEnumerable<Element>, IEnumerable<Element>>>(beamWrappers.Count);
            foreach (var beamWrapper in beamWrappers)
            {
                beamWrapper.Beam.UnJoinGeometry(out var joinedPlates, out var joinedOpenings);
                geometries.Add(new Tuple<ElementId, IEnumerable<Element>, IEnumerable<Element>>(
                    beamWrapper.Beam.Id, joinedPlates, joinedOpenings));
            }
            beamsJoinedGeometries = geometries;
        }

        /// <summary>
        /// Plates are recorded as elements because Follow does not delete them.
        /// </summary>
        private void UnJoinPlates(List<PlateWrapper> plateWrappers,
            out List<Tuple<Element, IEnumerable<Element>, IEnumerable<Element>>> platesJoinedGeometries)
        {
            if (plateWrappers == null)
            {
                platesJoinedGeometries = null;
                return;
            }
            var geometries = new List<Tuple<Element, IEnumerable<Element>, IEnumerable<Element>>>(plateWrappers.Count);
            foreach (var plateWrapper in plateWrappers)
            {
                plateWrapper.Plate.UnJoinGeometry(out var joinedPlates, out var joinedOpenings);
                geometries.Add(new Tuple<Element, IEnumerable<Element>, IEnumerable<Element>>(
                    plateWrapper.Plate, joinedPlates, joinedOpenings));
            }
            platesJoinedGeometries = geometries;
        }

        #endregion

        #region Publics

        public ICommandConfig CommandConfig { get; private set; }

        /// <summary>
        /// Created on first access; if construction throws, the error is logged and null is
        /// returned, and the field stays null so the next access tries again.
        /// </summary>
        public JsonFileStorage<BeamFollowPlateCommandOptions> OptionsStorage
        {
            get
            {
                if (_optionsStorage == null)
                {
                    try
                    {
                        _optionsStorage = new JsonFileStorage<BeamFollowPlateCommandOptions>(
                            Path.Combine(ContentFolder.Default.RootPath, "beam_follow_plate_options.json"));
                    }
                    catch (Exception e)
                    {
                        Error(string.Format("Fail to get BeamFollowPlateCommandOptions storage. {0}", e));
                    }
                }
                return _optionsStorage;
            }
        }

        /// <summary>
        /// Read from storage once; a read error or a null result falls back to default options.
        /// Because the field is static, later command instances reuse the same object without
        /// reading the file again.
        /// </summary>
        private BeamFollowPlateCommandOptions Options
        {
            get
            {
                if (_options == null)
                {
                    try
                    {
                        _options = OptionsStorage?.Read();
                    }
                    catch (Exception e)
                    {
                        Error(e);
                    }
                    if (_options == null)
                    {
                        _options = new BeamFollowPlateCommandOptions();
                    }
                }
                return _options;
            }
        }

        /// <summary>
        /// Returns the cached instance, so any change made through it is what Finished stores.
        /// </summary>
        public BeamFollowPlateCommandOptions GetOptions() => Options;

        #endregion

        #region Fields

        private string CommandName { get; } = "梁随板";

        private static BeamFollowPlateCommandOptions _options;

        private JsonFileStorage<BeamFollowPlateCommandOptions> _optionsStorage;

        #endregion

        public override string GetName() => CommandName;
    }
}
