/*
 * Hosts a DirectoryTreeViewModel through the Model dependency property, and makes the view's
 * DataContext follow it so that bindings in the markup resolve against the model. FindItem
 * searches the tree's generated item containers depth-first for the TreeViewItem that shows a
 * given directory.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Galrovio.Tools.Basic;
using Braletor.Galrovio.UI.FileSystem.Annotations;
using Braletor.Galrovio.UI.FileSystem.Entities;
using Braletor.Galrovio.UI.FileSystem.ViewModels;
using UserControl = System.Windows.Controls.UserControl;

namespace Braletor.Galrovio.UI.FileSystem
{
	public partial class DirectoryTreeView : UserControl
	{
		#region Model
		public DirectoryTreeViewModel Model
		{
			get { return (DirectoryTreeViewModel)GetValue( ModelProperty ); }
			set { SetValue( ModelProperty, value ); }
		} //end property Model

		/// <summary>
		/// Dependency Property
		/// </summary>
		public static readonly DependencyProperty ModelProperty =
			DependencyProperty.Register( "Model", typeof( DirectoryTreeViewModel ), typeof( DirectoryTreeView ),
				new PropertyMetadata( null, ( o, e ) =>
				{
					if( o is DirectoryTreeView @this )
					{
						// The `as` cast turns any value that is not a DirectoryTreeViewModel,
						// including null, into a null DataContext, which clears every binding in
						// the view.
						@this.DataContext = e.NewValue as DirectoryTreeViewModel;
					}
				} ) );
		#endregion Model

		#region Methods
		public DirectoryTreeView()
		{
			InitializeComponent();
		} //end constructor

		/// <summary>
		/// Depth-first search that returns the first match in the order of Items: the control
		/// itself is checked first, then each child container. Items are matched by Id, not by
		/// reference, so a newly created view model for the same directory still finds its
		/// container. It returns null for null arguments or when nothing matches.
		/// </summary>
		private TreeViewItem FindItem( ItemsControl itemsControl, DirectoryItemViewModel targetDirectory )
		{
			if( itemsControl == null )
			{
				return null;
			}

			if( targetDirectory == null )
			{
				return null;
			}

			if( itemsControl is TreeViewItem treeViewItem )
			{
				if( itemsControl.DataContext is DirectoryItemViewModel currentDirectory )
				{
					if( currentDirectory.Id == targetDirectory.Id )
					{
						return treeViewItem;
					}
				}
			}

			foreach( object item in itemsControl.Items )
			{
				// Entries of Items that are themselves ItemsControl are descended into. For plain
				// data objects, their generated container is used; ungenerated ones are skipped.
				ItemsControl childControl = item as ItemsControl ?? itemsControl.ItemContainerGenerator.ContainerFromItem( item ) as ItemsControl;
				if( childControl != null )
				{
					if( FindItem( childControl, targetDirectory ) is TreeViewItem treeViewItemInChildControl )
					{
						return treeViewItemInChildControl;
					}
				}
			}

			return null;
		}
		#endregion Methods
	} //end class DirectoryTreeView
} //end namespace Braletor.Galrovio.UI.FileSystem
