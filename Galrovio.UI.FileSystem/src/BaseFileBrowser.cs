/*
 * An abstract WPF user control that holds a file browser's settings as dependency properties and
 * hands them to a FileBrowserViewModel it creates in its constructor and uses as its DataContext.
 * Properties with a change callback push each new value straight into that view model, so changes
 * made at any time after construction reach it at once. Properties without a callback (drag,
 * templates, header, prompt, modifier key, selection mode and strategy, check boxes) stay on the
 * control. On the first Loaded event the handler copies a set of values again, creates a default
 * command provider and default file and navigation services if none were given, and then detaches.
 * Setting FileSystem also exposes the view model through FileSystemContext.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Braletor.Galrovio.UI.FileSystem.Services;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using System.Windows.Controls;
using Braletor.Galrovio.UI.FileSystem.Interfaces;
using Braletor.Galrovio.UI.FileSystem.Entities;

namespace Braletor.Galrovio.UI.FileSystem
{
	/// <summary>
	/// 文件浏览器
	/// </summary>
	public abstract class BaseFileBrowser : UserControl
	{
		/// <summary>
		/// 文件浏览器：构造函数
		/// </summary>
		protected BaseFileBrowser()
		{
			// The view model is created and set as DataContext before any property can be
			// assigned, so setters from XAML or object initializers, which run after the
			// constructor, already find it in place for their callbacks.
			var viewModel = new FileBrowserViewModel();
			DataContext = viewModel;

			// Deferred until Loaded so the copy step sees the property values set in markup rather
			// than the registered defaults.
			Loaded += FileBrowser_Loaded;
		}

		/// <summary>
		/// 设置当前项集合操作
		/// </summary>
		public IOperationService BarActiveOperationService
		{
			get { return (IOperationService)GetValue(BarActiveOperationServiceProperty); }
			set { SetValue(BarActiveOperationServiceProperty, value); }
		}
		/// <summary>
		/// Its callback follows the pattern used by every forwarding property below: cast the
		/// sender and its DataContext, and write to the view model only when both casts succeed. If
		/// DataContext has been replaced by an object of another type, the change stays on the
		/// control and never reaches any view model.
		/// </summary>
		public static readonly DependencyProperty BarActiveOperationServiceProperty =
			DependencyProperty.Register("BarActiveOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					// The `as` casts make a failed cast a silent no-op rather than an exception.
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// A null new value is forwarded as well, which clears the service on
							// the view model.
							viewModel.BarActiveOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置顶部固定操作栏
		/// </summary>
		public IOperationService BarFixedOperationService
		{
			get { return (IOperationService)GetValue(BarFixedOperationServiceProperty); }
			set { SetValue(BarFixedOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty BarFixedOperationServiceProperty =
			DependencyProperty.Register("BarFixedOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.BarFixedOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 导航栏固定操作处理服务
		/// </summary>
		public IOperationService BreadCrumbFixedOperationService
		{
			get { return (IOperationService)GetValue(BreadCrumbFixedOperationServiceProperty); }
			set { SetValue(BreadCrumbFixedOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty BreadCrumbFixedOperationServiceProperty =
			DependencyProperty.Register("BreadCrumbFixedOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.BreadCrumbFixedOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 获取或设置指示是否可以拖动到桌面的值
		/// </summary>
		public bool CanDrag
		{
			get { return (bool)GetValue(CanDragProperty); }
			set { SetValue(CanDragProperty, value); }
		}
		/// <summary>
		/// Has no change callback and is not copied in Loaded, so the view model never sees this
		/// value. Only code that reads the property from the control can use it.
		/// </summary>
		public static readonly DependencyProperty CanDragProperty =
			DependencyProperty.Register("CanDrag", typeof(bool), typeof(BaseFileBrowser), new PropertyMetadata(false));

		/// <summary>
		/// 是否可以刷新文件列表
		/// </summary>
		public bool CanRefresh
		{
			get { return (bool)GetValue(CanRefreshProperty); }
			set { SetValue(CanRefreshProperty, value); }
		}
		/// <summary>
		/// Has a callback but is not copied in Loaded. WPF raises the callback only when the value
		/// changes, so a value left at its default of false never reaches the view model, which
		/// then keeps whatever it holds by itself.
		/// </summary>
		public static readonly DependencyProperty CanRefreshProperty = DependencyProperty.Register("CanRefresh",
			typeof(bool), typeof(BaseFileBrowser),
			new PropertyMetadata(false, (o, e) =>
			{
				var control = o as BaseFileBrowser;
				if (control != null)
				{
					var viewModel = control.DataContext as FileBrowserViewModel;
					if (viewModel != null)
					{
						// Anything that is not a bool, such as an unset value, is treated as false
						// instead of causing a failed unboxing.
						viewModel.CanRefresh = e.NewValue is bool && (bool)e.NewValue;
					}
				}
			}));

		/// <summary>
		/// 设置命令提供器
		/// </summary>
		public ICommandProvider CommandProvider
		{
			get { return (ICommandProvider)GetValue(CommandProviderProperty); }
			set { SetValue(CommandProviderProperty, value); }
		}
		/// <summary>
		/// The Loaded handler assigns a new CommandProvider here when none was set, and that
		/// assignment goes through this same callback.
		/// </summary>
		public static readonly DependencyProperty CommandProviderProperty =
			DependencyProperty.Register("CommandProvider", typeof(ICommandProvider), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							var value = (ICommandProvider)e.NewValue;
							// Goes through a method rather than a property setter, so the view
							// model decides what providing a command provider involves.
							viewModel.SetCommandProvider(value);
						}
					}
				}));

		/// <summary>
		/// 上下文菜单操作处理服务
		/// </summary>
		public IOperationService ContextMenuOperationService
		{
			get { return (IOperationService)GetValue(ContextMenuOperationServiceProperty); }
			set { SetValue(ContextMenuOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty ContextMenuOperationServiceProperty =
			DependencyProperty.Register("ContextMenuOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.ContextMenuOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置子文件夹为空时的显示模板
		/// </summary>
		public ControlTemplate EmptyFolderTemplate
		{
			get { return (ControlTemplate)GetValue(EmptyFolderTemplateProperty); }
			set { SetValue(EmptyFolderTemplateProperty, value); }
		}
		/// <summary>
		/// This template and the two after it have no callback and are not forwarded, so they take
		/// effect only where they are read from the control itself.
		/// </summary>
		public static readonly DependencyProperty EmptyFolderTemplateProperty =
			DependencyProperty.Register("EmptyFolderTemplate", typeof(ControlTemplate), typeof(BaseFileBrowser),
				new PropertyMetadata(null));

		/// <summary>
		/// 设置根目录为空时的显示模板
		/// </summary>
		public ControlTemplate EmptyRootTemplate
		{
			get { return (ControlTemplate)GetValue(EmptyRootTemplateProperty); }
			set { SetValue(EmptyRootTemplateProperty, value); }
		}
		public static readonly DependencyProperty EmptyRootTemplateProperty =
			DependencyProperty.Register("EmptyRootTemplate", typeof(ControlTemplate), typeof(BaseFileBrowser),
				new PropertyMetadata(null));

		/// <summary>
		/// 设置搜索结果为空时的显示模板
		/// </summary>
		public ControlTemplate EmptySearchResultTemplate
		{
			get { return (ControlTemplate)GetValue(EmptySearchResultTemplateProperty); }
			set { SetValue(EmptySearchResultTemplateProperty, value); }
		}
		public static readonly DependencyProperty EmptySearchResultTemplateProperty =
			DependencyProperty.Register("EmptySearchResultTemplate", typeof(ControlTemplate), typeof(BaseFileBrowser),
				new PropertyMetadata(null));

		/// <summary>
		/// 设置外部通用数据
		/// </summary>
		public object ExternalCommonData
		{
			get { return GetValue(ExternalCommonDataProperty); }
			set { SetValue(ExternalCommonDataProperty, value); }
		}
		/// <summary>
		/// Passed to the view model as an opaque object in both the callback and Loaded. The
		/// control never inspects it.
		/// </summary>
		public static readonly DependencyProperty ExternalCommonDataProperty =
			DependencyProperty.Register("ExternalCommonData", typeof(object), typeof(BaseFileBrowser), new PropertyMetadata(null, (o, e) =>
			{
				var control = o as BaseFileBrowser;
				if (control != null)
				{
					var viewModel = control.DataContext as FileBrowserViewModel;
					if (viewModel != null)
					{
						viewModel.ExternalCommonData = e.NewValue;
					}
				}
			}));

		/// <summary>
		/// 文件默认值操作处理服务
		/// </summary>
		public IOperationService FileDefaultOperationService
		{
			get { return (IOperationService)GetValue(FileDefaultOperationServiceProperty); }
			set { SetValue(FileDefaultOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty FileDefaultOperationServiceProperty =
			DependencyProperty.Register("FileDefaultOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.FileDefaultOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置文件系统
		/// </summary>
		public IFileSystem FileSystem
		{
			get { return (IFileSystem)GetValue(FileSystemProperty); }
			set { SetValue(FileSystemProperty, value); }
		}
		/// <summary>
		/// Not copied in Loaded, so the file system reaches the view model only through this
		/// callback. Until it is set, FileSystemContext stays null.
		/// </summary>
		public static readonly DependencyProperty FileSystemProperty =
			DependencyProperty.Register("FileSystem", typeof(IFileSystem), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.FileSystem = (IFileSystem)e.NewValue;
							// Runs after the file system is assigned, so anyone watching
							// FileSystemContext gets a view model that already holds the new file
							// system. The view model itself is published, since it serves as the
							// IFileSystemContext.
							control.FileSystemContext = viewModel;
						}
					}
				}));

		/// <summary>
		/// 文件系统上下文
		/// </summary>
		public IFileSystemContext FileSystemContext
		{
			get { return (IFileSystemContext)GetValue(FileSystemContextProperty); }
			set { SetValue(FileSystemContextProperty, value); }
		}
		/// <summary>
		/// A plain holder with no callback. The control sets it to its own view model whenever
		/// FileSystem changes.
		/// </summary>
		public static readonly DependencyProperty FileSystemContextProperty =
			DependencyProperty.Register("FileSystemContext", typeof(IFileSystemContext), typeof(BaseFileBrowser),
				new PropertyMetadata(null));

		/// <summary>
		/// 设置文件管理器选择服务
		/// </summary>
		public IFileSystemSelectionService FileSystemSelectionService
		{
			get { return (IFileSystemSelectionService)GetValue(FileSystemSelectionServiceProperty); }
			set { SetValue(FileSystemSelectionServiceProperty, value); }
		}
		public static readonly DependencyProperty FileSystemSelectionServiceProperty =
			DependencyProperty.Register("FileSystemSelectionService", typeof(IFileSystemSelectionService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.FileSystemSelectionService = (IFileSystemSelectionService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置文件系统视图服务
		/// </summary>
		public IFileSystemViewService FileSystemViewService
		{
			get { return (IFileSystemViewService)GetValue(FileSystemViewServiceProperty); }
			set { SetValue(FileSystemViewServiceProperty, value); }
		}
		public static readonly DependencyProperty FileSystemViewServiceProperty =
			DependencyProperty.Register("FileSystemViewService", typeof(IFileSystemViewService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// The property names differ here: the control's FileSystemViewService
							// becomes the view model's ViewService.
							viewModel.ViewService = (IFileSystemViewService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 文件Tag操作处理服务
		/// </summary>
		public IOperationService FileTagOperationService
		{
			get { return (IOperationService)GetValue(FileTagOperationServiceProperty); }
			set { SetValue(FileTagOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty FileTagOperationServiceProperty =
			DependencyProperty.Register("FileTagOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// The names differ here too: FileTagOperationService maps to the view
							// model's TagOperationService.
							viewModel.TagOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 项目列表项固定操作处理服务
		/// </summary>
		public IOperationService ItemListOperationService
		{
			get { return (IOperationService)GetValue(ItemListOperationServiceProperty); }
			set { SetValue(ItemListOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty ItemListOperationServiceProperty =
			DependencyProperty.Register("ItemListOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.ItemListOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 导航栏地址头
		/// </summary>
		public string LocationHeader
		{
			get { return (string)GetValue(LocationHeaderProperty); }
			set { SetValue(LocationHeaderProperty, value); }
		}
		/// <summary>
		/// Has no callback, so the header text is only available on the control. The default is a
		/// fixed label string.
		/// </summary>
		public static readonly DependencyProperty LocationHeaderProperty =
			DependencyProperty.Register("LocationHeader", typeof(string), typeof(BaseFileBrowser), new PropertyMetadata("当前位置："));

		/// <summary>
		/// 设置导航操作
		/// </summary>
		public IOperationService NavigationOperationService
		{
			get { return (IOperationService)GetValue(NavigationOperationServiceProperty); }
			set { SetValue(NavigationOperationServiceProperty, value); }
		}
		public static readonly DependencyProperty NavigationOperationServiceProperty =
			DependencyProperty.Register("NavigationOperationService", typeof(IOperationService), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.NavigationOperationService = (IOperationService)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置单次加载子项个数
		/// </summary>
		public int PageSize
		{
			get { return (int)GetValue(PageSizeProperty); }
			set { SetValue(PageSizeProperty, value); }
		}
		/// <summary>
		/// Defaults to 30 items per load. The default never raises the callback, which is why
		/// Loaded also copies PageSize into the view model.
		/// </summary>
		public static readonly DependencyProperty PageSizeProperty =
			DependencyProperty.Register("PageSize", typeof(int), typeof(BaseFileBrowser),
				new PropertyMetadata(30, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// The value is unboxed without any check. No range is enforced here,
							// so zero or negative values pass through unchanged.
							viewModel.PageSize = (int)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 获取或设置触发拖动成拷贝的附加键
		/// </summary>
		public ModifierKeys PickUpModifierKey
		{
			get { return (ModifierKeys)GetValue(PickUpModifierKeyProperty); }
			set { SetValue(PickUpModifierKeyProperty, value); }
		}
		/// <summary>
		/// Defaults to the Control key. Has no callback, so it is only read from the control.
		/// </summary>
		public static readonly DependencyProperty PickUpModifierKeyProperty =
			DependencyProperty.Register("PickUpModifierKey", typeof(ModifierKeys), typeof(BaseFileBrowser),
			new PropertyMetadata(ModifierKeys.Control));

		/// <summary>
		/// 刷新选项
		/// </summary>
		public RefreshOptions RefreshOptions
		{
			get { return (RefreshOptions)GetValue(RefreshOptionsProperty); }
			set { SetValue(RefreshOptionsProperty, value); }
		}
		/// <summary>
		/// Defaults to null and is not copied in Loaded, so the view model sees only values
		/// assigned after construction.
		/// </summary>
		public static readonly DependencyProperty RefreshOptionsProperty =
			DependencyProperty.Register("RefreshOptions", typeof(RefreshOptions), typeof(BaseFileBrowser),
				new PropertyMetadata(null, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// The `as` cast turns any value that is not a RefreshOptions into
							// null.
							viewModel.RefreshOptions = e.NewValue as RefreshOptions;
						}
					}
				}));

		/// <summary>
		/// 设置刷新触发器：当触发值发生改变时，则刷新
		/// </summary>
		public int RefreshTrigger
		{
			get { return (int)GetValue(RefreshTriggerProperty); }
			set { SetValue(RefreshTriggerProperty, value); }
		}
		/// <summary>
		/// Its value carries no meaning: only a change counts. For example, going from 0 to 1 and
		/// then to 2 causes two refreshes. Assigning the value it already holds does nothing,
		/// because WPF does not call the callback when the value is unchanged.
		/// </summary>
		public static readonly DependencyProperty RefreshTriggerProperty =
			DependencyProperty.Register("RefreshTrigger", typeof(int), typeof(BaseFileBrowser),
				new PropertyMetadata(0, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							// The new value is ignored. The callback only asks the view model to
							// reload.
							viewModel.Refresh();
						}
					}
				}));

		/// <summary>
		/// 设置搜索位置
		/// </summary>
		public SearchLocation SearchLocation
		{
			get { return (SearchLocation)GetValue(SearchLocationProperty); }
			set { SetValue(SearchLocationProperty, value); }
		}
		/// <summary>
		/// Defaults to TopDirectory. Like PageSize, it is also copied in Loaded, because the
		/// default never raises the callback.
		/// </summary>
		public static readonly DependencyProperty SearchLocationProperty =
			DependencyProperty.Register("SearchLocation", typeof(SearchLocation), typeof(BaseFileBrowser),
				new PropertyMetadata(SearchLocation.TopDirectory, (o, e) =>
				{
					var control = o as BaseFileBrowser;
					if (control != null)
					{
						var viewModel = control.DataContext as FileBrowserViewModel;
						if (viewModel != null)
						{
							viewModel.SearchLocation = (SearchLocation)e.NewValue;
						}
					}
				}));

		/// <summary>
		/// 设置搜索框提示文本
		/// </summary>
		public string SearchPromptText
		{
			get { return (string)GetValue(SearchPromptTextProperty); }
			set { SetValue(SearchPromptTextProperty, value); }
		}
		public static readonly DependencyProperty SearchPromptTextProperty =
			DependencyProperty.Register("SearchPromptText", typeof(string), typeof(BaseFileBrowser), new PropertyMetadata(null));

		/// <summary>
		/// 设置内容列表选择模式
		/// </summary>
		public SelectionMode SelectionMode
		{
			get { return (SelectionMode)GetValue(SelectionModeProperty); }
			set { SetValue(SelectionModeProperty, value); }
		}
		/// <summary>
		/// Defaults to Extended. Has no callback, so it applies only where the control's own list
		/// reads it.
		/// </summary>
		public static readonly DependencyProperty SelectionModeProperty =
			DependencyProperty.Register("SelectionMode", typeof(SelectionMode), typeof(BaseFileBrowser),
				new PropertyMetadata(SelectionMode.Extended));

		/// <summary>
		/// 设置选择策略
		/// </summary>
		public UI.Entities.SelectionStrategy SelectionStrategy
		{
			get { return (UI.Entities.SelectionStrategy)GetValue(SelectionStrategyProperty); }
			set { SetValue(SelectionStrategyProperty, value); }
		}
		/// <summary>
		/// Defaults to Mixing, the list's own default. No change callback, and Loaded does not copy it to the view model.
		/// </summary>
		public static readonly DependencyProperty SelectionStrategyProperty =
			DependencyProperty.Register("SelectionStrategy", typeof(UI.Entities.SelectionStrategy), typeof(BaseFileBrowser),
				new PropertyMetadata(UI.Entities.SelectionStrategy.Mixing));

		/// <summary>
		/// 获取或设置是否显示Item CheckBox
		/// </summary>
		public bool ShowItemCheckBox
		{
			get { return (bool)GetValue(ShowItemCheckBoxProperty); }
			set { SetValue(ShowItemCheckBoxProperty, value); }
		}
		/// <summary>
		/// Defaults to false, with no callback and no copy in Loaded.
		/// </summary>
		public static readonly DependencyProperty ShowItemCheckBoxProperty =
			DependencyProperty.Register("ShowItemCheckBox", typeof(bool), typeof(BaseFileBrowser),
			new PropertyMetadata(false));

		/// <summary>
		/// Runs once, on the first Loaded event. It pushes the current property values into the
		/// view model in one pass and fills in default services. Values that were never changed
		/// from their defaults have not raised any callback, so this is where such values first
		/// reach the view model.
		/// </summary>
		private void FileBrowser_Loaded(object sender, RoutedEventArgs e)
		{
			// A direct cast, unlike the `as` casts in the callbacks. It requires that DataContext
			// is still the view model created in the constructor when the control loads.
			var viewModel = (FileBrowserViewModel)DataContext;

			// These five are copied as they stand, nulls included. A service left unset therefore
			// reaches the view model as null.
			viewModel.BarActiveOperationService = BarActiveOperationService;
			viewModel.BarFixedOperationService = BarFixedOperationService;
			viewModel.BreadCrumbFixedOperationService = BreadCrumbFixedOperationService;
			viewModel.ContextMenuOperationService = ContextMenuOperationService;
			viewModel.ItemListOperationService = ItemListOperationService;

			// Must run before the next two lines, because both default services are built with
			// this provider. Assigning a new provider raises the CommandProvider callback, so the
			// view model's SetCommandProvider receives it too.
			CommandProvider = CommandProvider ?? new CommandProvider();
			// If no service was set, a default one is created and stored back in the property.
			// That assignment raises the callback, which already sets the view model, and the same
			// instance is then assigned to the view model again. A service set from outside is
			// used unchanged.
			viewModel.FileDefaultOperationService = FileDefaultOperationService ?? (FileDefaultOperationService = new FileDefaultOperationService(CommandProvider));
			// Same fallback as the line above, for the navigation service. Both defaults share the
			// provider from the CommandProvider line.
			viewModel.NavigationOperationService = NavigationOperationService ?? (NavigationOperationService = new NavigationOperationService(CommandProvider));

			// These four are copied as they stand, with no defaults. The tag service and view
			// service keep their different names on the view model.
			viewModel.TagOperationService = FileTagOperationService;
			viewModel.FileSystemSelectionService = FileSystemSelectionService;
			viewModel.ExternalCommonData = ExternalCommonData;
			viewModel.ViewService = FileSystemViewService;

			// Copied here so that the TopDirectory default applies even though it never raised the
			// callback.
			viewModel.SearchLocation = SearchLocation;

			// Copied here so that the default page size of 30 reaches the view model even when
			// PageSize is never set.
			viewModel.PageSize = PageSize;
			// Assigns the same view model instance that DataContext already holds.
			DataContext = viewModel;
			// Detaching makes the handler run only once. Later Loaded events, for example after
			// the control is reparented, will not reset the view model or create new default
			// services. From then on, changes reach the view model only through the property
			// callbacks.
			Loaded -= FileBrowser_Loaded;
		}
	}
}
