using System.Windows;
using System.Windows.Controls;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.View
{
	/// <summary>
	/// TreeView node template selector that selects between root container, container and node
	/// </summary>
	internal sealed class NavigationTreeViewNodeDataTemplateSelector : DataTemplateSelector
	{
		public DataTemplate						NodeTemplate { get; set; }
		public HierarchicalDataTemplate	ContainerTemplate { get; set; }
		public HierarchicalDataTemplate RootContainerTemplate { get; set; }

		/// <summary>
		/// Any item that is not an IXContainerViewModel, null included, gets NodeTemplate. A
		/// container with no Parent counts as the root.
		/// </summary>
		public override DataTemplate SelectTemplate( object aItem, DependencyObject aContainer )
		{ // Look for root container
			IXContainerViewModel lContainerModel = aItem as IXContainerViewModel;
			if( lContainerModel == null )
			{ // Not a container
				return NodeTemplate;
			}

			// Return container type based on parent state
			return lContainerModel.Parent != null ? ContainerTemplate : RootContainerTemplate;
		}
	}

	/// <summary>
	/// TreeView node style selector that selects between root container, container and node
	/// </summary>
	internal sealed class NavigationTreeViewNodeStyleSelector : StyleSelector
	{
		/// <summary>
		/// Styles are looked up once and cached for every later item. FindResource throws if a key
		/// cannot be found.
		/// </summary>
		private Style	fRootContainerStyle = null;
		private Style fContainerStyle			= null;
		private Style	fNodeStyle						= null;

		public override Style SelectStyle( object aItem, DependencyObject aContainer )
		{ // Get parent element
			// Resources are resolved from the owning ItemsControl, so the three keys must be
			// reachable from the tree view. A null return leaves the default style.
			FrameworkElement lElement = ItemsControl.ItemsControlFromItemContainer( aContainer ) as FrameworkElement;
			if( lElement == null )
			{ // Shouldn't happen
				return null;
			}

			// Ensure defaults 
			_EnsureStyles( lElement );
			// Return style based on state
			return _SelectStyle( aItem );
		}

		private void _EnsureStyles( FrameworkElement aElement )
		{
			if( fRootContainerStyle == null )
			{
				fRootContainerStyle = (Style)aElement.FindResource( "TreeViewRootContainerStyle" );
			}
			if( fContainerStyle == null )
			{
				fContainerStyle = (Style)aElement.FindResource( "TreeViewContainerStyle" );
			}
			if( fNodeStyle == null )
			{
				fNodeStyle = (Style)aElement.FindResource( "TreeViewNodeStyle" );
			}
		}

		private Style _SelectStyle( object aItem )
		{
			IXContainerViewModel lContainerModel = aItem as IXContainerViewModel;
			if( lContainerModel == null )
			{
				return fNodeStyle;
			}
			// Same rule as the template selector: no Parent means root container.
			return lContainerModel.Parent != null ? fContainerStyle : fRootContainerStyle;
		}
	}
}
