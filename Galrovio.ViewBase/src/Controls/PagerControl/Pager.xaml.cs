/*
 * Backs a WPF pager user control whose dependency properties pass values on to its view model.
 * When CurrentPage, MaxDisplayPageCount, PageCapacity, PagingAction or
 * ShowGoToPageComponentsOnPageCount changes, its callback copies the new value onto the
 * DataContext if that is a PagerViewModel, and TotalItems goes to any IViewModel under the key
 * "ItemsCount". Values are passed on only inside these callbacks. A value set while the
 * DataContext is something else, or left at its default, is therefore not sent when a view model
 * arrives later. The template properties only store ControlTemplates, whose defaults come from one
 * resource dictionary loaded during type initialization.
 */
using Braletor.Galrovio.UI.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Braletor.Galrovio.UI.Controls.PagerControl
{
    /// <summary>
    /// Pager.xaml 的交互逻辑
    /// </summary>
    public partial class Pager : UserControl, IView
    {
        public Pager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The metadata binds two-way by default, so a binding on CurrentPage with no explicit Mode
        /// also writes page changes back to its source. The default 0 is not forwarded, because
        /// callbacks run only when the value actually changes.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register(nameof(CurrentPage), typeof(int), typeof(Pager),
                new FrameworkPropertyMetadata(0, (o, e) =>
                {
                    if (o is Pager pager)
                    {
                        // Values go only to a PagerViewModel; with any other DataContext,
                        // including null, the change stays on the control.
                        if (pager.DataContext is PagerViewModel viewModel)
                        {
                            viewModel.CurrentPage = (int)e.NewValue;
                        }
                    }
                })
                {
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Defaults to 5, with no coercion or validation, so zero or negative values reach the view
        /// model as given.
        /// </summary>
        public static readonly DependencyProperty MaxDisplayPageCountProperty =
            DependencyProperty.Register(nameof(MaxDisplayPageCount), typeof(int), typeof(Pager), new PropertyMetadata(5, (o, e) =>
            {
                if (o is Pager pager)
                {
                    if (pager.DataContext is PagerViewModel viewModel)
                    {
                        viewModel.MaxDisplayPageCount = (int)e.NewValue;
                    }
                }
            }));

        /// <summary>
        /// The default comes from the DefaultFoldedPagesTemplate entry, and this is the first read
        /// of DefaultTemplates, so the dictionary loads during Pager's static initialization.
        /// </summary>
        public static readonly DependencyProperty FoldedPagesTemplateProperty =
            DependencyProperty.Register(nameof(FoldedPagesTemplate), typeof(ControlTemplate), typeof(Pager), new PropertyMetadata(DefaultTemplates["DefaultFoldedPagesTemplate"]));


        /// <summary>
        /// Defaults to 30 items per page and is forwarded the same way as MaxDisplayPageCount.
        /// </summary>
        public static readonly DependencyProperty PageCapacityProperty =
            DependencyProperty.Register(nameof(PageCapacity), typeof(int), typeof(Pager), new PropertyMetadata(30, (o, e) =>
            {
                if (o is Pager pager)
                {
                    if (pager.DataContext is PagerViewModel viewModel)
                    {
                        viewModel.PageCapacity = (int)e.NewValue;
                    }
                }
            }));

        /// <summary>
        /// Unlike the other callbacks, this one accepts any IViewModel and sets its property by the
        /// name "ItemsCount", passing the boxed value.
        /// </summary>
        public static readonly DependencyProperty TotalItemsProperty =
            DependencyProperty.Register(nameof(TotalItems), typeof(int), typeof(Pager), new PropertyMetadata(0, (o, e) =>
            {
                if (o is Pager pager)
                {
                    if (pager.DataContext is IViewModel viewModel)
                    {
                        viewModel.SetProperty("ItemsCount", e.NewValue);
                    }
                }
            }));

        /// <summary>
        /// The button and go-to templates have no change callback, so they reach the UI only
        /// through whatever binds to them.
        /// </summary>
        public static readonly DependencyProperty PrePageButtonTemplateProperty =
            DependencyProperty.Register(nameof(PrePageButtonTemplate), typeof(ControlTemplate), typeof(Pager), new PropertyMetadata(DefaultTemplates["DefaultPrePageButtonTemplate"] as ControlTemplate));

        public static readonly DependencyProperty PosPageButtonTemplateProperty =
            DependencyProperty.Register(nameof(PosPageButtonTemplate), typeof(ControlTemplate), typeof(Pager), new PropertyMetadata(DefaultTemplates["DefaultPosPageButtonTemplate"] as ControlTemplate));

        public static readonly DependencyProperty PerPageButtonTemplateProperty =
            DependencyProperty.Register(nameof(PerPageButtonTemplate), typeof(ControlTemplate), typeof(Pager), new PropertyMetadata(DefaultTemplates["DefaultPerPageButtonTemplate"]));

        public static readonly DependencyProperty GoToPageButtonTemplateProperty =
            DependencyProperty.Register(nameof(GoToPageButtonTemplate), typeof(ControlTemplate), typeof(Pager), new PropertyMetadata(DefaultTemplates["DefaultGoToPageButtonTemplate"]));


        /// <summary>
        /// Clearing the property sends null to the view model, since the as-cast yields null for a
        /// null NewValue.
        /// </summary>
        public static readonly DependencyProperty PagingActionProperty =
            DependencyProperty.Register(nameof(PagingAction), typeof(Action<int>), typeof(Pager), new PropertyMetadata(null, (o, e) =>
            {
                if (o is Pager pager)
                {
                    if (pager.DataContext is PagerViewModel viewModel)
                    {
                        viewModel.PagingAction = e.NewValue as Action<int>;
                    }
                }
            }));

        /// <summary>
        /// Registered under the name ShowGoToPageComponentsOnPageCount. The default delegate
        /// returns false for every page count, and that single instance is shared by all Pager
        /// instances. Changes are set on the view model by that name, not through a typed property.
        /// </summary>
        public static readonly DependencyProperty ShowGoToPageComponentsProperty =
            DependencyProperty.Register(nameof(ShowGoToPageComponentsOnPageCount), typeof(Func<int, bool>), typeof(Pager), new PropertyMetadata(new Func<int, bool>((pageCount) => false), (o, e) =>
            {
                if (o is Pager pager)
                {
                    if (pager.DataContext is PagerViewModel viewModel)
                    {
                        viewModel.SetProperty(nameof(ShowGoToPageComponentsOnPageCount), e.NewValue);
                    }
                }
            }));

        /// <summary>
        /// The CLR wrappers only call GetValue and SetValue, and bindings, styles and XAML
        /// attributes set values without passing through them, so any logic belongs in the
        /// registered callbacks.
        /// </summary>
        public int CurrentPage
        {
            get => (int)GetValue(CurrentPageProperty);
            set => SetValue(CurrentPageProperty, value);
        }

        public ControlTemplate FoldedPagesTemplate
        {
            get => (ControlTemplate)GetValue(FoldedPagesTemplateProperty);
            set => SetValue(FoldedPagesTemplateProperty, value);
        }

        public ControlTemplate GoToPageButtonTemplate
        {
            get => (ControlTemplate)GetValue(GoToPageButtonTemplateProperty);
            set => SetValue(GoToPageButtonTemplateProperty, value);
        }

        public int MaxDisplayPageCount
        {
            get => (int)GetValue(MaxDisplayPageCountProperty);
            set => SetValue(MaxDisplayPageCountProperty, value);
        }

        public int PageCapacity
        {
            get => (int)GetValue(PageCapacityProperty);
            set => SetValue(PageCapacityProperty, value);
        }

        public Action<int> PagingAction
        {
            get => (Action<int>)GetValue(PagingActionProperty);
            set => SetValue(PagingActionProperty, value);
        }

        public ControlTemplate PerPageButtonTemplate
        {
            get => (ControlTemplate)GetValue(PerPageButtonTemplateProperty);
            set => SetValue(PerPageButtonTemplateProperty, value);
        }

        public ControlTemplate PosPageButtonTemplate
        {
            get => (ControlTemplate)GetValue(PosPageButtonTemplateProperty);
            set => SetValue(PosPageButtonTemplateProperty, value);
        }

        public ControlTemplate PrePageButtonTemplate
        {
            get => (ControlTemplate)GetValue(PrePageButtonTemplateProperty);
            set => SetValue(PrePageButtonTemplateProperty, value);
        }

        public Func<int, bool> ShowGoToPageComponentsOnPageCount
        {
            get => (Func<int, bool>)GetValue(ShowGoToPageComponentsProperty);
            set => SetValue(ShowGoToPageComponentsProperty, value);
        }

        public int TotalItems
        {
            get => (int)GetValue(TotalItemsProperty);
            set => SetValue(TotalItemsProperty, value);
        }

        /// <summary>
        /// Loaded on first access from a pack URI into the Galrovio.ViewBase assembly and cached,
        /// so every registration above reads the same dictionary instance.
        /// </summary>
        static ResourceDictionary DefaultTemplates
        {
            get
            {
                return _defaultTemplates ?? (_defaultTemplates = new ResourceDictionary { Source = new Uri(@"pack://application:,,,/Galrovio.ViewBase;component/Controls/PagerControl/DefaultTemplates.xaml") });
            }
        }
        /// <summary>
        /// Has no initializer, so the value assigned while the dependency property fields above
        /// initialize is not overwritten later in static initialization.
        /// </summary>
        static ResourceDictionary _defaultTemplates;

        #region IView
        /// <summary>
        /// Each IView member forwards to the inherited control member, so handlers added through
        /// the interface attach to the control's own events.
        /// </summary>
        object IView.DataContext { get => this.DataContext; set => this.DataContext = value; }
        event EventHandler IView.Initialized
        {
            add
            {
                this.Initialized += value;
            }

            remove
            {
                this.Initialized -= value;
            }
        }

        Dispatcher IView.Dispatcher => this.Dispatcher;

        event RoutedEventHandler IView.Loaded
        {
            add
            {
                this.Loaded += value;
            }

            remove
            {
                this.Loaded -= value;
            }
        }

        event RoutedEventHandler IView.Unloaded
        {
            add
            {
                this.Unloaded += value;
            }

            remove
            {
                this.Unloaded -= value;
            }
        }

        #endregion
    }
}
