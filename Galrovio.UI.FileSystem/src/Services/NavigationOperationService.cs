using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.FileSystem.Commands;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.Services
{
    /// <summary>
    /// Provides navigation-related operations for the file system (e.g., navigate up).
    /// </summary>
    internal class NavigationOperationService
        : BaseOperationService
    {
        
        /// <summary>
        /// Cached icon states for the "return up" navigation button.
        /// </summary>
        private IUIState<ImageSource> _returnIcons;

        /// <inheritdoc />
        public NavigationOperationService(
            ICommandProvider provider)
            : base(provider)
        { }

        /// <summary>
        /// Loads a XAML resource dictionary from the specified relative URI.
        /// </summary>
        /// <param name="resourcePath">Relative resource path (pack URI).</param>
        /// <returns>The loaded <see cref="ResourceDictionary"/>.</returns>
        protected static ResourceDictionary LoadResource(string resourcePath)
        {
            // A relative pack URI is resolved against the application, and LoadComponent throws if
            // the resource cannot be found. In GetOperations that exception reaches the catch
            // block, which logs it.
            var resDict = (ResourceDictionary)Application.LoadComponent(new Uri(resourcePath, UriKind.Relative));
            return resDict;
        }

        /// <summary>
        /// Gets the lazily initialized <see cref="IUIState{ImageSource}"/> for the "return" icon, 
        /// generated from the shared Icons.xaml resources.
        /// </summary>
        private IUIState<ImageSource> ReturnIcons
        {
            get
            {
                // The icons are built once and then reused. If the geometry key is missing, the
                // field stays null, so every later access retries the load and returns null.
                if (_returnIcons == null)
                {
                    var resDict = LoadResource(@"/Galrovio.ViewBase;component/Styles/Icons.xaml");
                    if (resDict != null)
                    {
                        var shapeArrow = resDict["ReturnIconPathGeometry"] as Geometry;
                        if (shapeArrow != null)
                        {
                            var svgIcon = new SvgIcon(shapeArrow);
                            // All three states use the same 21x21 geometry and differ only in
                            // brush colour.
                            _returnIcons = new IconState
                            {
                                Normal = svgIcon.AsImageSource(new Size(21, 21), new HexColor("#3b3b3b").AsBrush()),
                                Active = svgIcon.AsImageSource(new Size(21, 21), new HexColor("#2DAFCD").AsBrush()),
                                Disabled = svgIcon.AsImageSource(new Size(21, 21), new HexColor("#cccccc").AsBrush())
                            };
                        }
                    }
                }

                return _returnIcons;
            }
        }

        /// <summary>
        /// Builds zero or at most one navigation operation based on the current context.
        /// Returns an operation allowing navigation up towards the root directory
        /// when the root directory is available; otherwise returns an empty array.
        /// </summary>
        /// <param name="context">The current file system context.</param>
        /// <returns>
        ///     A task whose result contains a single navigation operation when the root directory is available;
        ///     otherwise an empty array of <see cref="OperationEntity"/>.
        /// </returns>
        public override async Task<OperationEntity[]> GetOperations(
            IFileSystemContext context)
        {
            try
            {
                // The same brush state serves as both background and border brushes, so the two
                // always match in every state.
                var disabledStates = new BrushState(
                        new HexColor("#f8f8f9").AsBrush())
                {
                    Disabled = new HexColor("#e5e7eb").AsBrush()
                };
                var rootDirectory = await context.GetFileSystem().GetRootDirectory();
                // Any non-successful result produces no operation, which hides the up button
                // instead of disabling it.
                if (rootDirectory.Result == Result.Successful)
                {
                    return new[]
                    {
                        new OperationEntity
                        {
                            // Header is empty because the button shows only its icon. A command
                            // registered with the provider takes precedence, and the built-in up
                            // command is used only as a fallback.
                            Name = PredefinedCommands.NavUp.Name(),
                            Header = "",
                            Backgrounds = disabledStates,
                            BorderBrushes = disabledStates,
                            Command = Provider.GetCommandByKey(PredefinedCommands.NavUp)
                                      ?? new CommandEntity(new NavUpFileSystemCommand(rootDirectory.Data)),
                            Icons = ReturnIcons
                        }
                    };
                }

                return new OperationEntity[0];
            }
            catch (Exception ex)
            {
                Error(ex);
                // Errors are logged and turned into an empty array, so callers never have to
                // handle an exception or a null from this method.
                return new OperationEntity[0];
            }
        }
    }
}
