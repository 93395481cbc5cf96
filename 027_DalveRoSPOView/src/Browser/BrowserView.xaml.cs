/*
 * Code-behind that, on first load, zeroes the widths of uxDocbaseView's second and third columns
 * when uxVSplitter is collapsed, and calls BeginFocus on the tree each time the control becomes
 * visible.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.View.Browser
{
	public partial class BrowserView : UserControl
	{
		public BrowserView()
		{
			this.InitializeComponent();
			this.Loaded += _Loaded;
			this.IsVisibleChanged += _IsVisibleChanged;
		}

		private void _IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			if ( this.IsVisible )
			{
				this.uxTreeView.BeginFocus();
			}
		}

		private void _Loaded( object sender, RoutedEventArgs e )
		{
			// Unhooking here makes the column adjustment run only on the first Loaded event.
			this.Loaded -= this._Loaded;
			if ( this.uxVSplitter.Visibility == Visibility.Collapsed )
			{
				this.uxDocbaseView.ColumnDefinitions[ 1 ].Width = new GridLength( 0 );
				this.uxDocbaseView.ColumnDefinitions[ 2 ].Width = new GridLength( 0 );
			}
		}
	}
}
