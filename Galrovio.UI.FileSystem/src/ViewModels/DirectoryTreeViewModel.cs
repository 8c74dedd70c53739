/*
 * Keeps a tree of directory view models filled from an IFileSystem and shows the single root
 * through TreeRoot. Assigning FileSystem moves the Reset subscription to the new instance and
 * calls Resume, which clears the tree and loads the root and then its first level of children.
 * Deeper levels load on demand when a node is expanded through ClickDirectoryExpanderCommand or
 * RefreshChildDirectories; each child gets its Level and Parent set, and its thumbnail is
 * requested without waiting. Lookups by id or by predicate walk depth-first from the root through
 * the children loaded so far, and property changes are raised for the view's bindings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.Tools.Logger;
using Braletor.Galrovio.UI.Commands;
using Braletor.Galrovio.UI.FileSystem.Annotations;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.Interfaces;

namespace Braletor.Galrovio.UI.FileSystem.ViewModels
{
	/// <summary>
	/// 目录树展示的数据模型
	/// </summary>
	public class DirectoryTreeViewModel : LogObject, INotifyPropertyChanged
	{
		#region Fields
		private ICommand _clickDirectoryCommand;
		private ICommand _clickDirectoryExpanderCommand;
		private DirectoryItemViewModel _currentDirectory;
		private IFileSystem _fileSystem;
		private DirectoryItemViewModel _rootDirectory;
		#endregion Fields

		#region Properties
		public ICommand ClickDirectoryCommand
		{
			get => _clickDirectoryCommand;
			set
			{
				_clickDirectoryCommand = value;
				OnPropertyChanged();
			}
		} //end property ClickDirectoryCommand

		[UsedImplicitly]
		public ICommand ClickDirectoryExpanderCommand
		{
			get
			{
				// Created on first read and cached. It reloads children only if the directory is
				// expanded when the command runs, so collapsing a node never triggers a load.
				return _clickDirectoryExpanderCommand ?? ( _clickDirectoryExpanderCommand = new DelegateCommand( async parameter =>
				{
					if( parameter is DirectoryItemViewModel directory )
					{
						if( directory.IsExpanded )
						{
							await RefreshChildDirectories( directory );
						}
					}
				}, null ) );
			}
		} //end property ClickDirectoryExpanderCommand

		/// <summary>
		/// 当前目录。
		/// </summary>
		public DirectoryItemViewModel CurrentDirectory
		{
			get => _currentDirectory;
			set
			{
				_currentDirectory = value;
				OnPropertyChanged();
			}
		} //end property CurrentDirectory

		/// <summary>
		/// 文件系统
		/// </summary>
		public IFileSystem FileSystem
		{
			get => _fileSystem;
			set
			{
				// Unsubscribing before the swap stops a replaced file system's Reset from
				// rebuilding this tree. Assigning the same instance again leaves exactly one
				// handler.
				if( _fileSystem != null )
				{
					_fileSystem.Reset -= _fileSystem_Reset;
				}

				_fileSystem = value;

				if( _fileSystem != null )
				{
					_fileSystem.Reset += _fileSystem_Reset;
				}

				// Runs for every assignment, including null. With null, the tree is cleared and
				// RefreshRootDirectory returns early, so the tree stays empty.
				Resume();
			}
		} //end property FileSystem

		/// <summary>
		/// 根目录
		/// </summary>
		public DirectoryItemViewModel RootDirectory
		{
			get => _rootDirectory;
			set
			{
				_rootDirectory = value;
				OnPropertyChanged();
				// TreeRoot is derived from RootDirectory, so its binding must be told that it
				// changed as well.
				OnPropertyChanged( nameof( TreeRoot ) );
			}
		} //end property RootDirectory

		public DirectoryItemViewModel[] TreeRoot
		{
			get
			{
				if( RootDirectory == null )
				{
					return null;
				}

				// A new one-element array is built on every read.
				return new[] { RootDirectory };
			}
		} //end property TreeRoot
		#endregion Properties

		#region Methods
		/// <summary>
		/// 构造函数
		/// </summary>
		public DirectoryTreeViewModel()
		{
			// FileSystem is still null here, so RefreshRootDirectory returns at once and the tree
			// fills only when FileSystem is assigned, which calls Resume.
			Initialize();
		} //end constructor

		public void ClearSelection()
		{
			// Only one directory is deselected: CurrentDirectory if it is set, otherwise the first
			// selected directory found depth-first.
			if( CurrentDirectory != null )
			{
				CurrentDirectory.IsSelected = false;
			}
			else
			{
				FindDirectory( directory => directory.IsSelected )?.Apply( directory =>
				{
					directory.IsSelected = false;
				} );
			}
		} //end method ClearSelection

		public bool? IsExpanded( EntityId directoryId )
		{
			// Returns null when there is no root or when the id is not among the loaded nodes.
			return FindDirectory( directoryId )?.IsExpanded;
		} //end method IsExpanded

		/// <summary>
		/// Because this is async void, callers cannot await it or catch its exceptions. An unknown
		/// id does nothing, and a collapsed directory is skipped unless refreshOnlyIfVisible is
		/// false.
		/// </summary>
		public async void RefreshChildDirectories( EntityId directoryId, bool refreshOnlyIfVisible = true )
		{
			if( FindDirectory( directoryId ) is DirectoryItemViewModel directory )
			{
				if( refreshOnlyIfVisible && !directory.IsExpanded )
				{
					return;
				}

				await RefreshChildDirectories( directory );
			}
		} //end method RefreshChildDirectories

		public async void RefreshSiblingDirectories( EntityId siblingDirectoryId, bool refreshOnlyIfVisible = true )
		{
			if( FileSystem == null )
			{
				return;
			}

			var getParentResult = await FileSystem.GetParent( siblingDirectoryId, false );
			if( getParentResult.Result == Result.Success )
			{
				// The parent is resolved through the file system rather than the tree's Parent
				// link, and only the first entry of Data is used, when it is a DirectoryItem.
				if( getParentResult.Data?.FirstOrDefault() is DirectoryItem parent )
				{
					RefreshChildDirectories( parent.Id, refreshOnlyIfVisible );
				}
			}
		} //end method RefreshSiblingDirectories

		/// <summary>
		/// 设置目录的属性。
		/// </summary>
		public void SetDirectoryProperty( EntityId directoryId, string propertyName, object value )
		{
			DirectoryItemViewModel directory = FindDirectory( directoryId );
			if( directory != null )
			{
				directory.GetType().GetProperty( propertyName )?.GetSetMethod().Invoke( directory, new[] { value } );

				// 如果对象有父节点，且父节点中含有该对象，则将该对象提前到父节点的第一位，使其成为父节点最新的子节点。
				var parent = directory.Parent;
				if( parent != null )
				{
					if( parent.Items?.Contains( directory ) == true )
					{
						parent.Items.Remove( directory );
						parent.Items.Insert( 0, directory );
					}
				}
			}
		} //end method SetDirectoryProperty

		/// <summary>
		/// 设置目录项是否展开。
		/// </summary>
		/// <param name="recursive">是否递归展开。true则向上递归，当directoryId对应的目录项被展开时，同时展开对应的父目录项。</param>
		public void SetExpandDirectory( EntityId directoryId, bool isExpanded, bool recursive = true )
		{
			DirectoryItemViewModel item = FindDirectory( directoryId );
			if( item != null )
			{
				if( item.IsExpanded != isExpanded )
				{
					item.IsExpanded = isExpanded;
				}

				if( recursive )
				{
					// Recursion climbs the Parent chain to the root, and each step searches the
					// tree again from the root by id. With A/B/C, collapsing C recursively also
					// collapses B and A.
					item.Parent?.Apply( parent =>
					{
						SetExpandDirectory( parent.Id, isExpanded, true );
					} );
				}
			}
		} //end method SetExpandDirectory

		/// <summary>
		/// Does not clear other selections and does not change CurrentDirectory. An unknown id does
		/// nothing.
		/// </summary>
		public void SetSelectDirectory( EntityId directoryId, bool isSelected = true )
		{
			DirectoryItemViewModel item = FindDirectory( directoryId );
			if( item != null )
			{
				if( item.IsSelected != isSelected )
				{
					item.IsSelected = isSelected;
				}
			}
		} //end method SetSelectDirectory

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = null )
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		} //end method OnPropertyChanged

		#region FileSystem
		private void _fileSystem_Reset( object sender, EventArgs e )
		{
			// A reset of the file system rebuilds the whole tree, dropping expansion and
			// selection.
			Resume();
		} //end method _fileSystem_Reset

		/// <summary>
		/// Finds only directories whose ancestors' children are already loaded into Items, because
		/// nothing is fetched during the search.
		/// </summary>
		private DirectoryItemViewModel FindDirectory( EntityId directoryId )
		{
			var find = TreeRoot?.FirstOrDefault();
			if( find == null )
			{
				return null;
			}

			if( FindDirectory( find, directoryId ) is DirectoryItemViewModel item )
			{
				return item;
			} //end if

			return null;
		} //end method FindDirectory

		private DirectoryItemViewModel FindDirectory( Func<DirectoryItemViewModel, bool> predicate )
		{
			var find = TreeRoot?.FirstOrDefault();
			if( find == null )
			{
				return null;
			}

			if( FindDirectory( find, predicate ) is DirectoryItemViewModel item )
			{
				return item;
			} //end if

			return null;
		} //end method FindDirectory

		private DirectoryItemViewModel FindDirectory( DirectoryItemViewModel parent, Func<DirectoryItemViewModel, bool> predicate )
		{
			if( parent == null )
			{
				return null;
			}

			// The node itself is tested before its children (pre-order), and non-directory items
			// are never tested or descended into.
			if( predicate.Invoke( parent ) )
			{
				return parent;
			} //end if

			if( parent.Items == null )
			{
				return null;
			}

			foreach( FileSystemItemViewModel item in parent.Items )
			{
				if( item is DirectoryItemViewModel directory )
				{
					if( FindDirectory( directory, predicate ) is DirectoryItemViewModel target )
					{
						return target;
					}
				} //end if
			} //end foreach

			return null;
		} //end method FindDirectory

		private DirectoryItemViewModel FindDirectory( DirectoryItemViewModel parent, EntityId id )
		{
			if( parent == null )
			{
				return null;
			}

			if( parent.Id == id )
			{
				return parent;
			} //end if

			if( parent.Items == null )
			{
				return null;
			}

			foreach( FileSystemItemViewModel item in parent.Items )
			{
				if( item is DirectoryItemViewModel directory )
				{
					if( FindDirectory( directory, id ) is DirectoryItemViewModel target )
					{
						return target;
					}
				} //end if
			} //end foreach

			return null;
		} //end method FindDirectory

		/// <summary>
		/// 初始化目录树。
		/// </summary>
		private async void Initialize()
		{
			// The root must be loaded first, because the next call reads RootDirectory, which is
			// null until then.
			await RefreshRootDirectory();
			await RefreshChildDirectories( RootDirectory );
		} //end method Initialize

		private async Task RefreshChildDirectories( DirectoryItemViewModel parentDirectory )
		{
			if( parentDirectory == null )
			{
				return;
			} //end if

			// Only page 1 with a capacity of 1000 is requested. Filtering to directories happens
			// afterwards, so files also count toward that page.
			ListItemOptions options = new ListItemOptions
			{
				Page = new PageItem
				{
					Page = 1,
					PageCapacity = 1000
				},
				IsForDirectoryTree = true
			};
			var itemsResult = await FileSystem.ListItems( parentDirectory.Directory, options );
			if( itemsResult.Result == Result.Success )
			{
				// 赋值给模型。
				if( itemsResult.Data == null )
				{
					// A null Items is treated by the FindDirectory overloads as a node with no
					// children.
					parentDirectory.Items = null;
				}
				else
				{
					// The whole collection is replaced with new view models, so the previously
					// loaded subtrees of these children, along with their expansion and selection
					// state, are discarded.
					parentDirectory.Items = new ObservableCollection<FileSystemItemViewModel>( itemsResult.Data.Where( item => item is DirectoryItem ).Select( item =>
					{
						// The direct cast throws InvalidCastException if Create returns another
						// type for a DirectoryItem.
						var childDirectory = (DirectoryItemViewModel)FileSystemItemViewModel.Create( item, null );

						// A 100×100 thumbnail is requested for each child. It is not awaited, so
						// the listing completes first and Thumbnail is set later by the
						// continuation.
						FileSystem?.GenerateThumbnail( item, new System.Windows.Size( 100.0, 100.0 ) ).ContinueWith( t => childDirectory.Thumbnail = t.Result.Data );

						// Each level is one more than its parent's: if the root's Level is 0, its
						// children get 1 and its grandchildren get 2.
						childDirectory.Level = parentDirectory.Level + 1;
						childDirectory.Parent = parentDirectory;
						return childDirectory;
					} ).ToList() );
				} //end if
			} //end if
		} //end method RefreshChildDirectories

		/// <summary>
		/// 刷新根目录对应的数据模型。
		/// </summary>
		private async Task RefreshRootDirectory()
		{
			if( FileSystem == null )
			{
				return;
			}

			//刷新根目录。
			var root = await FileSystem.GetRootDirectory();
			if( root.Result == Result.Success )
			{
				// The `as` cast leaves RootDirectory null if Create does not return a directory
				// view model, and then the root is neither expanded nor selected.
				RootDirectory = FileSystemItemViewModel.Create( root.Data, null ) as DirectoryItemViewModel;
				if( RootDirectory != null )
				{
					RootDirectory.IsExpanded = true;
					// The root is selected after every reload, but CurrentDirectory is not updated
					// to match.
					RootDirectory.IsSelected = true;
				} //end if
			} //end if
		} //end method RefreshRootDirectory

		/// <summary>
		/// 当前目录重置，或者发生变化。
		/// </summary>
		private async void Resume()
		{
			// Clearing both properties first raises change notifications, so the view empties at
			// once, before the asynchronous reload completes.
			RootDirectory = null;
			CurrentDirectory = null;

			await RefreshRootDirectory();
			await RefreshChildDirectories( RootDirectory );
		} //end method Resume
		#endregion FileSystem
		#endregion Methods

		#region Events
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion Events
	} //end class DirectoryTreeViewModel
} //end namespace Braletor.Galrovio.UI.FileSystem.ViewModels
