using System;
using System.Collections.Concurrent;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Services
{
    /// <summary>
    /// The live view models by Id, held weakly so that closed views are not kept.
    /// </summary>
    public class ViewModelCache
    {
        private readonly ConcurrentDictionary<string, WeakReference<IViewModel>> _viewModels =
            new ConcurrentDictionary<string, WeakReference<IViewModel>>();

        private ViewModelCache()
        {
        }

        public static ViewModelCache Cache { get; } = new ViewModelCache();

        public void RegisterViewModel(IViewModel viewModel)
        {
            _viewModels[viewModel.Id] = new WeakReference<IViewModel>(viewModel);
        }
    }
}
