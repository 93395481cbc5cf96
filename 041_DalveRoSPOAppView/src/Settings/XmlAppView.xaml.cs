/*
 * Code-behind for the XmlApp editor: it tells its view model once that the view has loaded and
 * lets the user rename the selected entry in the schemes, attributes or extensions list with F2 or
 * a double-click. Renaming finds the container of the selected item and switches its
 * EditableTextBlock into edit mode. A mouse press on any of the lists calls BeginFocus on it.
 */
using System.Windows;
using wxc = System.Windows.Controls;
using wx = System.Windows;
using wxi = System.Windows.Input;
using wxm = System.Windows.Media;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.App.View.Settings
{
	internal partial class XmlAppView : wxc.UserControl
	{
		#region construction

		public XmlAppView()
		{
			InitializeComponent();
			Loaded += _Loaded;
		}

		#endregion

		#region loaded event handling

		private void _Loaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing first limits OnViewLoaded to one call even if the control is loaded
			// again; a DataContext that is not an XmlAppViewModel is skipped.
			Loaded -= _Loaded;
			(DataContext as XmlAppViewModel)?.OnViewLoaded();
		}

		#endregion

		#region Schemes

		private void lstSchemes_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == wxi.Key.F2) { e.Handled = _Rename(lstSchemes); }
		}

		private void lstSchemes_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) { e.Handled = _Rename(lstSchemes); }

		#endregion

		#region Attrs

		private void lstAttrs_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == wxi.Key.F2) { e.Handled = _Rename(lstAttrs); }
		}

		private void lstAttrs_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) { e.Handled = _Rename(lstAttrs); }

		#endregion

		#region Exts

		private void lstExts_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == wxi.Key.F2) { e.Handled = _Rename(lstExts); }
		}

		private void lstExts_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) { e.Handled = _Rename(lstExts); }

		#endregion

		#region private methods

		private bool _Rename(wxc.Primitives.Selector lstGroup)
		{
			// get SelectedItem & its container
			var model = lstGroup.SelectedItem;
			// Null when nothing is selected or the item has no generated container; the list then
			// gets BeginFocus and the key or click is left unhandled.
			var sel = lstGroup.ItemContainerGenerator.ContainerFromItem(model);
			if (sel == null)
			{
				lstGroup.BeginFocus();
				return false;
			}

			// enter edit-mode on editable text 
			var tb = sel.FindVisualChild<EditableTextBlock>();
			// The result becomes e.Handled, so the event is marked handled only when edit mode was
			// entered.
			if (tb == null) return false;
			tb.IsInEditMode = true;
			return true;
		}

		#endregion

		private void lstSchemes_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			lstSchemes?.BeginFocus();
		}

		private void lstAttrs_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			lstAttrs?.BeginFocus();
		}

		private void lstExts_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			lstExts?.BeginFocus();
		}
	}
}
