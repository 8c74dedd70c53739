using System;
using System.IO;
using System.Linq;
using System.Resources;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Core.Interfaces;
using Braletor.Galrovio.Revit.AddIn;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Galrovio.Revit.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Contexts;
using Braletor.Galrovio.Revit.Plugin.Commands.Cutters;
using Braletor.Galrovio.Revit.Plugin.Commands.Enums;
using Braletor.Galrovio.Revit.Plugin.Commands.Interfaces;
using Braletor.Galrovio.Revit.Plugin.Commands.OpeningDatas;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.Processors;
using Braletor.Galrovio.Revit.Plugin.Commands.Providers;
using Braletor.Galrovio.Tools.IoC;
using Braletor.Galrovio.Tools.IoC.Extensions;
using Xunit;

namespace Galrovio.Tests.Opening
{
    [CollectionDefinition(nameof(OpeningTests), DisableParallelization = true)]
    public class OpeningCollection
    {
    }

    /// <summary>
    /// Openings as OpeningCommand.DoJob makes them: the processor's steps, each in its own transaction, on a model
    /// built on the stand-in, picks queued. A wall 200 mm thick runs along Y through the origin, 10 ft high on a
    /// level at 0; runs cross it along X at 3 ft.
    /// </summary>
    [Collection(nameof(OpeningTests))]
    public class OpeningTests
    {
        private static readonly double Mm = 1 / 304.8;
        private readonly Document _document;
        private readonly UIDocument _uiDocument;
        private readonly Level _level;
        private readonly Wall _wall;

        public OpeningTests()
        {
            var uiApplication = new UIApplication(new Application());
            var runtimeFolder = Path.Combine(Path.GetTempPath(), "galrovio-opening-tests");
            SimpleContainer.Container.Singleton(uiApplication).Singleton(uiApplication.Application)
                .Singleton<IRuntime>(new GalrovioAddInRuntime(runtimeFolder, uiApplication.Application))
                .Singleton<IGeneralOpeningProcessor, GeneralOpeningProcessor>()
                .Singleton<IOpeningCutter, OpeningCutterFactory>()
                .Singleton<IOpeningDataFactory, OpeningDataFactory>()
                .Singleton<IOpeningSymbolProvider, OpeningSymbolProviderFactory>();
            _document = uiApplication.Application.NewProjectDocument("");
            _uiDocument = uiApplication.ActivateDocument(_document);
            _uiDocument.ActiveView = View3D.HostCreate(_document);
            FillPatternElement.HostCreate(_document, "<实体填充>", true);
            _level = Level.Create(_document, 0);
            _wall = Wall.Create(_document, Line.CreateBound(new XYZ(0, -10, 0), new XYZ(0, 10, 0)),
                WallType.HostCreate(_document, "200mm", 200 * Mm).Id, _level.Id, 10, 0, false, false);
            // As OpeningCommand.CreateUI starts a window: no picks, no cached view.
            var context = new OpeningCommandContext(null);
            context.ClearSelection();
            context.ClearViewCache();
        }

        private Pipe NewPipe(Document document, XYZ start, XYZ end, double diameterMm)
        {
            var pipe = Pipe.Create(document, ElementId.InvalidElementId, ElementId.InvalidElementId, _level.Id, start, end);
            pipe.Diameter = diameterMm * Mm;
            return pipe;
        }

        private void Step(Func<bool> step, string name) => _document.Transaction(step, new TransactionOptions(name, null));

        /// <summary>DoJob's selection loop: "开洞选择" until Proceed or RollBack.</summary>
        private OpeningSelectionResults Select(IGeneralOpeningProcessor processor, OpeningCommandContext context)
        {
            var result = OpeningSelectionResults.Invalid;
            do
            {
                Step(() => (result = processor.Select(context)) != OpeningSelectionResults.RollBack, "开洞选择");
            } while (result != OpeningSelectionResults.Proceed && result != OpeningSelectionResults.RollBack && _uiDocument.Selection.PendingPicks > 0);
            return result;
        }

        /// <summary>One DoJob pass for the queued picks: prepare, select, then cut (or abort).</summary>
        private OpeningSelectionResults RunJob(OpeningCommandContext context)
        {
            var processor = SimpleContainer.Container.GetService<IGeneralOpeningProcessor>();
            Assert.True(processor.CanProcessOpening(context));
            Step(() => processor.Prepare(context), "开洞预备");
            var result = Select(processor, context);
            if (result == OpeningSelectionResults.Proceed)
            {
                Step(() => processor.ProcessOpening(context), "开洞进行");
                Step(() => processor.CompleteOut(context), "开洞结束");
            }
            else if (result == OpeningSelectionResults.RollBack)
            {
                Step(() => processor.AbortOut(context), "开洞中止");
            }
            return result;
        }

        /// <summary>A family name from the command library's resources (each command library has its own Resources class).</summary>
        private static string FamilyName(string key) =>
            new ResourceManager("Braletor.Galrovio.Revit.Plugin.Commands.Properties.Resources", typeof(OpeningCutterFactory).Assembly).GetString(key);

        private FamilyInstance[] Openings() => new FilteredElementCollector(_document).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToArray();

        private static double Length(FamilyInstance instance, string name) => instance.LookupParameter(name).AsDouble();

        private void AssertCuts(FamilyInstance opening)
        {
            Assert.Equal(_wall.Id, opening.Host.Id);
            Assert.Contains(opening.Id, InstanceVoidCutUtils.GetCuttingVoidInstances(_wall));
        }

        [Fact]
        public void PipeThroughWall_GivesOneCircularOpeningWhereItCrosses()
        {
            var pipe = NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(5, 0, 3), 100);
            _uiDocument.Selection.AddPick(pipe);
            _uiDocument.Selection.AddPick(_wall);

            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(new OpeningCommandContext(new OpeningCommandOptions())));

            var opening = Assert.Single(Openings());
            Assert.Equal(FamilyName("nameof_opening_wall_circle"), opening.Symbol.Family.Name);
            Assert.Equal("Default洞口", opening.Symbol.Name);
            AssertCuts(opening);
            // On the wall's face where the pipe enters, through the wall's 200 mm.
            Assert.True(opening.GetTransform().Origin.IsAlmostEqualTo(new XYZ(-100 * Mm, 0, 3), 1e-9));
            Assert.Equal(200 * Mm, Length(opening, "深度"), 9);
            // The pipe's 100 mm and a 50 mm margin round it.
            Assert.Equal((100 + 2 * 50) * Mm, Length(opening, "直径"), 9);
            Assert.Equal(3, opening.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble(), 9);
        }

        [Fact]
        public void RectangularDuctThroughFloor_GivesRectangularOpeningRotatedWithDuct()
        {
            // A floor 0.5 ft thick under the level; a 400 x 300 mm duct rising through it.
            var outline = new[] { new XYZ(-10, -10, -0.5), new XYZ(10, -10, -0.5), new XYZ(10, 10, -0.5), new XYZ(-10, 10, -0.5) };
            var profile = outline.Select((point, i) => (Curve)Line.CreateBound(point, outline[(i + 1) % outline.Length])).ToList();
            var floor = new Floor(_document, GeometryCreationUtilities.CreateExtrusionGeometry(new[] { CurveLoop.Create(profile) }, XYZ.BasisZ, 0.5), false, _level.Id);
            var ductType = DuctType.HostCreate(_document, "矩形风管", ConnectorProfileType.Rectangular);
            var duct = Duct.Create(_document, ElementId.InvalidElementId, ductType.Id, _level.Id, new XYZ(2, 3, -5), new XYZ(2, 3, 5));
            _uiDocument.Selection.AddPick(duct);
            _uiDocument.Selection.AddPick(floor);

            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(new OpeningCommandContext(new OpeningCommandOptions())));

            var opening = Assert.Single(Openings());
            Assert.Equal(FamilyName("nameof_opening_floor_rectangle"), opening.Symbol.Family.Name);
            Assert.Equal("矩形风管洞口", opening.Symbol.Name);
            Assert.Equal(floor.Id, opening.Host.Id);
            Assert.Contains(opening.Id, InstanceVoidCutUtils.GetCuttingVoidInstances(floor));
            // From the floor's underside up through it, the duct's size and a 50 mm margin round it.
            Assert.True(opening.GetTransform().Origin.IsAlmostEqualTo(new XYZ(2, 3, -0.5), 1e-9));
            Assert.Equal(0.5, Length(opening, "深度"), 9);
            Assert.Equal((400 + 2 * 50) * Mm, Length(opening, "宽度"), 9);
            Assert.Equal((300 + 2 * 50) * Mm, Length(opening, "高度"), 9);
            Assert.Equal(-0.5, opening.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM).AsDouble(), 9);
            // Turned about the vertical so that its height runs along the duct's height, which is X here.
            Assert.True(Math.Abs(opening.FacingOrientation.X) > 1 - 1e-9, opening.FacingOrientation.ToString());
        }

        [Fact]
        public void ThreePipesThroughWallAsCluster_GiveOneRectangularOpeningEnclosingThem()
        {
            var pipes = new[]
            {
                NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(5, 0, 3), 100),
                NewPipe(_document, new XYZ(-5, 1, 3), new XYZ(5, 1, 3), 100),
                NewPipe(_document, new XYZ(-5, 0.5, 4), new XYZ(5, 0.5, 4), 100)
            };
            foreach (var pipe in pipes)
            {
                _uiDocument.Selection.AddPick(pipe);
            }
            _uiDocument.Selection.AddPick(_wall);

            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(new OpeningCommandContext(new OpeningCommandOptions { OpeningAsCluster = true })));

            var opening = Assert.Single(Openings());
            Assert.Equal(FamilyName("nameof_opening_wall_rectangle"), opening.Symbol.Family.Name);
            Assert.Equal("综合洞口", opening.Symbol.Name);
            AssertCuts(opening);
            // The pipes span 1 ft across and up, plus a radius each side, plus the margin each side.
            Assert.Equal(1 + (100 + 2 * 50) * Mm, Length(opening, "宽度"), 9);
            Assert.Equal(1 + (100 + 2 * 50) * Mm, Length(opening, "高度"), 9);
            var origin = opening.GetTransform().Origin;
            Assert.Equal(100 * Mm, Math.Abs(origin.X), 9);
            Assert.Equal(0.5, origin.Y, 9);
            Assert.Equal(3.5, origin.Z, 9);
            Assert.Equal(200 * Mm, Length(opening, "深度"), 9);
        }

        [Fact]
        public void TwoPipesAtDifferentHeightsAsCluster_GiveTheirSpreadAcrossTheWallAsWidth()
        {
            _uiDocument.Selection.AddPick(NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(5, 0, 3), 100));
            _uiDocument.Selection.AddPick(NewPipe(_document, new XYZ(-5, 1, 4), new XYZ(5, 1, 4), 100));
            _uiDocument.Selection.AddPick(_wall);

            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(new OpeningCommandContext(new OpeningCommandOptions { OpeningAsCluster = true })));

            var opening = Assert.Single(Openings());
            Assert.Equal(1 + (100 + 2 * 50) * Mm, Length(opening, "宽度"), 9);
        }

        [Fact]
        public void RoundedSizes_KeepAnExactMultipleAndRoundUpTheRest()
        {
            // With 尺寸取整 at 10 mm: 80 mm + 2 x 50 mm is 180 mm already; 105 mm + 2 x 50 mm is 205 mm.
            _uiDocument.Selection.AddPick(NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(5, 0, 3), 80));
            _uiDocument.Selection.AddPick(NewPipe(_document, new XYZ(-5, 2, 3), new XYZ(5, 2, 3), 105));
            _uiDocument.Selection.AddPick(_wall);
            var options = new OpeningCommandOptions();
            options.GeneralOpeningSettings.AutoSizeRounding = true;

            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(new OpeningCommandContext(options)));

            Assert.Equal(new[] { 180.0, 210.0 }, Openings().Select(opening => Math.Round(Length(opening, "直径") / Mm, 6)).OrderBy(size => size));
        }

        [Fact]
        public void RunStoppingShortOfWall_GivesNoOpening()
        {
            var pipe = NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(-1, 0, 3), 100);
            _uiDocument.Selection.AddPick(pipe);
            _uiDocument.Selection.AddPick(_wall);

            Assert.Equal(OpeningSelectionResults.Continue, RunJob(new OpeningCommandContext(new OpeningCommandOptions())));

            var processor = SimpleContainer.Container.GetService<IGeneralOpeningProcessor>();
            var context = new OpeningCommandContext(new OpeningCommandOptions());
            Assert.Equal(2, context.TotalCount);
            Step(() => processor.ProcessOpening(context), "开洞进行");
            Assert.Empty(Openings());
        }

        [Fact]
        public void PickingTheSameRunAgain_TakesItOutOfTheFirstGroup()
        {
            var pipe = NewPipe(_document, new XYZ(-5, 0, 3), new XYZ(5, 0, 3), 100);
            var processor = SimpleContainer.Container.GetService<IGeneralOpeningProcessor>();
            var context = new OpeningCommandContext(new OpeningCommandOptions());
            _uiDocument.Selection.AddPick(pipe);
            _uiDocument.Selection.AddPick(pipe);

            Assert.Equal(OpeningSelectionResults.Continue, processor.Select(context));
            Assert.True(context.IsMEPCurvesFirst);
            Assert.Equal(OpeningSelectionResults.Continue, processor.Select(context));
            Assert.True(context.IsFirstGroupEmpty);
        }

        [Fact]
        public void PipeInLinkedModel_IsPlacedThroughLinkTransform()
        {
            var linkDocument = _document.Application.NewProjectDocument("");
            var linkedPipe = NewPipe(linkDocument, new XYZ(-15, 0, 1), new XYZ(-5, 0, 1), 100);
            var link = RevitLinkInstance.HostCreate(_document, linkDocument, Transform.CreateTranslation(new XYZ(10, 0, 2)));
            var context = new OpeningCommandContext(new OpeningCommandOptions());
            context.Options.LinkedRevitOptionModel.IsEnabled = true;

            // The wall is picked in the host model; the switch button restarts with the pick kept, and the next pass
            // picks the pipe in the link.
            _uiDocument.Selection.AddPick(_wall);
            Assert.Equal(OpeningSelectionResults.Continue, RunJob(context));
            _uiDocument.Selection.AddPick(new Reference(linkedPipe).CreateLinkReference(link));
            _uiDocument.Selection.AddFinish();
            Assert.Equal(OpeningSelectionResults.Proceed, RunJob(context));

            var opening = Assert.Single(Openings());
            Assert.Equal(FamilyName("nameof_opening_wall_circle"), opening.Symbol.Family.Name);
            AssertCuts(opening);
            Assert.True(opening.GetTransform().Origin.IsAlmostEqualTo(new XYZ(-100 * Mm, 0, 3), 1e-9));
            Assert.Equal(_level.Id, opening.LevelId);
        }
    }
}
