/*
 * Code-behind for an edit page whose grid, uxProps, keeps its scroll position and row selection in
 * step with an EditPageModel. On first load it gives the model a callback that reads the grid's
 * vertical scroll offset, then restores the offset the model returns, and on unload it clears that
 * callback. Focusing an editable combo box selects only that combo's row, and every selection
 * change is passed to the model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Extensions;

namespace DalveRo.SPO.App.View.Metadata
{
	internal partial class EditPage : UserControl
	{
		public EditPage()
		{
			InitializeComponent();

			Loaded += _Loaded;
			Unloaded += _Unloaded;
			uxProps.GotKeyboardFocus += _GotKeyboardFocus;
		}

		private void _Loaded(object sender, RoutedEventArgs e)
		{
			// The handler removes itself, so the restore runs only on the first Loaded even if the
			// control is loaded again.
			Loaded -= _Loaded;
			if(DataContext is EditPageModel model)
			{
				model.QueryViewState = _QueryState;
				var state = model.LoadViewState();
				_LoadState(state);
			}
		}

		private void _Unloaded(object sender, RoutedEventArgs e)
		{
			Unloaded -= _Unloaded;
			if (DataContext is EditPageModel model)
			{
				model.QueryViewState = null;
			}
		}

		private void _GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (e.OriginalSource is ComboBox cb && cb.IsEditable)
			{
				// Clearing first leaves the focused combo's row as the only selected row.
				uxProps.SelectedItems.Clear();
				var row = cb.FindDataGridRow();
				if (row != null)
					row.IsSelected = true;
			}
		}

		/// <summary>
		/// The grid's multi-selection cannot be bound, so it is handed to the model, whose Revert
		/// resets the selected rows.
		/// </summary>
		private void uxProps_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (DataContext is EditPageModel model)
			{
				model.SelectedItems = uxProps.SelectedItems;
			}
		}

		private double? _QueryState()
		{
			var viewer = _FindScrollViewer(uxProps);
			return viewer?.VerticalOffset;
		}

		private void _LoadState(double? offset)
		{
			// A null offset means no saved state, so the current scroll position is left as it is.
			if (offset == null)
				return;

			var sp = _FindScrollViewer(uxProps);
			sp?.ScrollToVerticalOffset(offset.Value);
		}

		private ScrollViewer _FindScrollViewer(DependencyObject d)
		{
			// The first ScrollViewer found below the grid is the one whose offset is saved and
			// restored.
			return d.GetVisualDescendents<ScrollViewer>().FirstOrDefault();
		}
	}
}
