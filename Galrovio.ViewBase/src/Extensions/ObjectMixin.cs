/*
 * Unpacks an event sender into its view and view model, calling each callback only when its cast
 * succeeds.
 */
using Braletor.Galrovio.UI.Interfaces;
using System;

namespace Braletor.Galrovio.UI.Extensions
{
    public static class ObjectMixin
    {
        public static void MvvmDeconstruct(this object sender, Action<IView> viewAction, Action<IViewModel> viewModelAction)
        {
            if (!(sender is IView view))
            {
                return;
            }

            viewAction?.Invoke(view);

            // The view callback has already run even when the DataContext is not a view model.
            if (!(view.DataContext is IViewModel viewModel))
            {
                return;
            }

            viewModelAction?.Invoke(viewModel);
        }
    }
}
