/*
 * Attaches a view model to a view when the AutoWireViewModel flag turns true and detaches it when
 * the flag turns false. Resolvers are asked in turn for a model. The first model found is
 * initialized, registered in ViewModelCache, linked back to its view and set as DataContext. The
 * view's Loaded and Unloaded events are then forwarded to the model's OnLoaded and OnUnloaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Services
{
    public class ViewModelService
    {
        public static DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelService), new PropertyMetadata(false, AutoWireViewModel_PropertyChanged));

        /// <summary>
        /// Shared by all views; resolvers are tried in registration order and duplicates are
        /// allowed. The [TargetView] resolver is registered first.
        /// </summary>
        private static List<IViewModelResolver> Resolvers { get; } = new List<IViewModelResolver> { new TargetViewModelResolver() };

        private static void AutoWireViewModel_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Objects that are not IView are ignored, so the flag has no effect on plain elements.
            if (!(sender is IView view))
                return;

            if ((bool)args.NewValue)
            {
                // An existing DataContext is kept, so a view already given a model by other means
                // is not rewired.
                if (view.DataContext == null)
                    SetViewModelForView(view);
            }
            else
                RemoveViewModelForView(view);
        }

        public static bool GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        /// <summary>
        /// 注册一个ViewModel的解析器
        /// </summary>
        /// <param name="resolver">解析器</param>
        public static void RegisterResolver(IViewModelResolver resolver)
        {
            // Appended at the end, so the built-in [TargetView] resolver is still asked first, and
            // a new resolver only runs when earlier ones return null.
            Resolvers.Add(resolver);
        }

        private static void RemoveViewModelForView(IView view)
        {
            // Removing handlers that were never added has no effect, so turning the flag off on an
            // unwired view only clears DataContext.
            view.DataContext = null;
            view.Loaded -= View_Loaded;
            view.Unloaded -= View_Unloaded;
        }

        /// <summary>
        /// Throws when no resolver returns a view model, so a view whose view model has no
        /// [TargetView] needs a registered resolver before it sets AutoWireViewModel.
        /// </summary>
        private static void SetViewModelForView(IView view)
        {
            Type viewModelType = view.GetType();
            IViewModel viewModel = null;
            foreach (var resolver in Resolvers)
            {
                viewModel = resolver.Resolve(view);
                if (viewModel != null)
                    break;
            }
            if (viewModel == null)
                throw new Exception("No suitable ViewModel found! View : " + viewModelType.FullName + ". Implement a suitable IViewModel and register it to the ViewModelService");
            // OnInitialized runs before the model is cached, linked to the view or bound.
            // DataContext is set last, so bindings first see a fully prepared model.
            viewModel.OnInitialized();
            ViewModelCache.Cache.RegisterViewModel(viewModel);
            viewModel.View = view;
            view.Loaded += View_Loaded;
            view.Unloaded += View_Unloaded;
            view.DataContext = viewModel;
        }

        private static void View_Loaded(object sender, RoutedEventArgs e)
        {
            ((sender as IView)?.DataContext as IViewModel)?.OnLoaded();
        }

        private static void View_Unloaded(object sender, RoutedEventArgs e)
        {
            ((sender as IView)?.DataContext as IViewModel)?.OnUnloaded();
        }
    }
}
