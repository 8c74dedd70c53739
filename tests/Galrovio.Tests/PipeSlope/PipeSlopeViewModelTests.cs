using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using Braletor.Galrovio.Revit.Plugin.Commands.Commands;
using Braletor.Galrovio.Revit.Plugin.Commands.Options;
using Braletor.Galrovio.Revit.Plugin.Commands.SlopeValueProviders;
using Braletor.Galrovio.Revit.Plugin.Commands.ViewModels;
using Braletor.Galrovio.Revit.Plugin.Interfaces;
using Xunit;

namespace Galrovio.Tests.PipeSlope
{
    public class PipeSlopeViewModelTests
    {
        /// <summary>
        /// The panel's choices reach the options that PipeSlopeCommand.SetSlope reads, and its
        /// feedback record tells them.
        /// </summary>
        [Fact]
        public void PanelChoicesReachTheOptionsTheSlopeIsTakenFrom()
        {
            var config = new Config();
            var viewModel = new PipeSlopeViewModel(config);
            var pipe = PipeSlopeModel.Pipe(PipeSlopeModel.NewDocument(), 0, 0, 10, 0, 100);

            Assert.True(viewModel.IsUniformSlopeSelected);
            Assert.Equal(1, config.Options.PipeSlopeValueProvider.GetSlope(pipe, config.Options.SlopeDirection));

            // The box shows the slope with a dot; a decimal-comma culture reads it back the same.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                viewModel.UniformSlopeValueText = "0.5";
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal(0.5, config.Options.PipeSlopeValueProvider.GetSlope(pipe, config.Options.SlopeDirection), 9);

            viewModel.IsCovariantSlopesSelected = true;
            viewModel.CurrentGroupIndex = 1;
            viewModel.SlopeUp = false;

            Assert.IsType<CovariantSlopeValueProvider>(config.Options.PipeSlopeValueProvider);
            Assert.Equal(SlopeDirections.SlopeDown, config.Options.SlopeDirection);
            Assert.Equal(-1.2, config.Options.PipeSlopeValueProvider.GetSlope(pipe, config.Options.SlopeDirection), 9);
            Assert.True(config.Restarts > 0);

            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(typeof(PipeSlopeCommandFeedbackOptions)).WriteObject(stream, new PipeSlopeCommandFeedbackOptions(config.Options));
                var json = Encoding.UTF8.GetString(stream.ToArray());
                Assert.Contains("\"slopeSettingType\":\"协同调整\"", json);
                Assert.Contains("\"slopeDirection\":\"下坡\"", json);
            }
        }

        private class Config : IUIConfig<PipeSlopeOptions>
        {
            public PipeSlopeOptions Options { get; } = new PipeSlopeOptions();

            public int Restarts { get; private set; }

            public event EventHandler CommandFinished;

            public event EventHandler<int> SelectionChanged;

            public PipeSlopeOptions GetOptions() => Options;

            public void Restart() => Restarts++;

            public bool CanUndo() => false;

            public void Terminate()
            {
            }

            public void Focus()
            {
            }

            public void Pause()
            {
            }

            public void Undo()
            {
            }
        }
    }
}
