namespace DalveRo.SP.Display
{
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;

	using Microsoft.Practices.Unity;

	using DalveRo.Library;
	using DalveRo.Library.Extension;
	using DalveRo.Library.Profile;
	using DalveRo.Library.Profile.Core;
	using DalveRo.SP.Common.Service;
	using DalveRo.SP.Display.RecycleBin;
	using DalveRo.SP.View;
	using DalveRo.Wpf.Library.Attribute;
	using DalveRo.Wpf.Library.Extension;
	using DalveRo.Wpf.Library.Util;

	/// <summary>
	/// Interaction logic for RecycleBinView.xaml
	/// </summary>
	internal partial class RecycleBinView
	{
		/// <summary>
		/// Backing field for L10NService property.
		/// </summary>
		private IL10NService fL10NService;

		/// <summary>
		/// Handles display of the search popup.
		/// </summary>
		private readonly PopupTextBoxHandler fSearchHandler;

		/// <summary>
		/// Sorting information for views in table display mode.
		/// </summary>
		private readonly DataGridSortInfoHandler fSortInfoHandler = new DataGridSortInfoHandler();

		/// <summary>
		/// Initializes a new instance of the <see cref="RecycleBinView"/> class.
		/// </summary>
		public RecycleBinView()
		{
			// InitializeComponent must run first so uxSearchText and uxSearch exist before the
			// popup handler is built from them.
			InitializeComponent();

			// Search

			fSearchHandler = new PopupTextBoxHandler(uxSearchText, uxSearch, null);
		}

		/// <summary>
		/// Gets or sets the localization service.
		/// </summary>
		[Dependency]
		public IL10NService L10NService
		{
			get { return fL10NService; }

			set
			{
				// Only the first non-null service is kept; later injections are ignored, so the
				// columns are never added twice.
				if (fL10NService == null)
				{
					fL10NService = value;

					if (fL10NService != null)
					{
						// Columns are built here rather than in the constructor because their
						// headers need the localization service, which arrives only through
						// property injection after construction.
						_InitializeRecycleBin();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the PubSub hub for communication.
		/// </summary>
		[Dependency]
		public IPubSub PubSub { get; set; }

		#region Event Handlers

		/// <summary>
		/// Called when the control unloads.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _OnRecycleBinViewUnloaded(object sender, RoutedEventArgs e)
		{
			if (PubSub != null)
			{
				// Unloading drops every subscription and the hub itself, so a sort after unload
				// would find PubSub null.
				PubSub.UnsubscribeAll();
				PubSub = null;
			}
		}

		/// <summary>
		/// Called when any key has been pressed. 
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _OnRecycleBinViewPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only a bare Ctrl modifier counts; Ctrl+Shift+A is passed on untouched.
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A)
			{
				// Ctrl+A: select all
				uxRecycleBin.SelectAll();
				// Marking the key handled stops Ctrl+A from reaching the focused child, such as
				// the search box.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Called when the left mouse button is released.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _OnRecycleBinPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Mouse-up on a header updates the stored sort info before the grid raises Sorting, so
			// the published event carries the new column and direction.
			fSortInfoHandler.SortColumn(e.FindColumnHeader());
		}

		/// <summary>
		/// Called when the grid's selection changes; the model takes the selected items and
		/// enables Restore and Delete from them.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _OnRecycleBinSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var model = DataContext as IRecycleBinViewModel;
			if (model != null)
			{
				model.SelectionChangedCommand.Execute(uxRecycleBin.SelectedItems);
			}
		}

		/// <summary>
		/// Called when the data grid sorts.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void _OnRecycleBinSorting(object sender, DataGridSortingEventArgs e)
		{
			// Sorting is delegated to subscribers through the hub with the handler's state instead
			// of sorting the bound items locally.
			PubSub.Publish(new SortRecycleBinRequestedEvent(fSortInfoHandler.SortInfo));
			// Handled stops the DataGrid's own sort from running after the delegated one.
			e.Handled = true;
		}

		/// <summary>
		/// Called when the search popup is open.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnSearchPopupOpened(object sender, System.EventArgs e)
		{
			fSearchHandler.OnPopupOpened(sender, e);
		}

		/// <summary>
		/// Called when a key is pressed while the focus is on the popup.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnSearchPopupPreviewKeyDown(object sender, KeyEventArgs e)
		{
			fSearchHandler.OnPopupPreviewKeyDown(sender, e);
		}

		/// <summary>
		/// Called when the search popup closes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event arguments.</param>
		private void OnSearchPopupClosed(object sender, System.EventArgs e)
		{
			fSearchHandler.OnPopupClosed(sender, e);
		}
		#endregion

		/// <summary>
		/// Initializes the recycle bin.
		/// </summary>
		private void _InitializeRecycleBin()
		{
			ObservableCollection<DataGridColumn> columns = uxRecycleBin.Columns;

			// Column order here is the initial display order; users may reorder afterwards.
			columns.Add(_CreateDataGridColumnForTitle());
			// Star widths are relative: with 1, 1, 0.8 and 0.8 the title and location each take
			// 1/3.6 of the free width, about 28%, and the other two about 22% each.
			columns.Add(_CreateDataGridColumn("ParentContainerUrl", NlsKey.tableColumnParentContainerUrl, 1d));
			columns.Add(_CreateDataGridColumn("DeletedDate", NlsKey.tableColumnDeletedDate, 0.8d));
			columns.Add(_CreateDataGridColumn("CreatedBy", NlsKey.tableColumnCreatedBy, 0.8d));
		}

		/// <summary>
		/// Creates a data grid column for recycled content title.
		/// </summary>
		/// <returns>The DataGrid column.</returns>
		private DataGridColumn _CreateDataGridColumnForTitle()
		{
			DataGridTemplateColumn title = new DataGridTemplateColumn
			{
				Header = L10NService[NlsKey.tableColumnTitle],
				Width = new DataGridLength(1, DataGridLengthUnitType.Star),
				CellStyle = Resources["XDataGridCell"] as Style,
				CellTemplate = (DataTemplate)FindResource("IconTextTemplate"),
				SortMemberPath = "Title"
			};

			// The tag attached to the column describes the field for the sort handler; the title
			// column uses a template, so it has no binding to read the member from.
			var info = new FieldInfo("Title", FieldType.Title, "Title");

			Attachment.SetTag(title, info);

			return title;
		}

		/// <summary>
		/// Creates a data grid column.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="nlsKey">The localized key for the header.</param>
		/// <param name="width">The width as a percentage of host.</param>
		/// <returns>The DataGrid column.</returns>
		private DataGridTextColumn _CreateDataGridColumn(string propertyName, NlsKey nlsKey, double width)
		{
			DataGridTextColumn column = new DataGridTextColumn
			{
				Header = L10NService[nlsKey],
				Width = new DataGridLength(width, DataGridLengthUnitType.Star),
				Binding = propertyName.ToOneWayBinding(),
				ElementStyle = Resources["uxRecycledItemDataGridTextElementStyle"] as Style,
				CellStyle = Resources["XDataGridCell"] as Style,
				SortMemberPath = propertyName 
			};

			// Only DeletedDate is tagged as a date; every other property is treated as text, so a
			// new date column needs adding here.
			FieldType fieldType = propertyName.MatchIgnoreCase("DeletedDate") ? FieldType.DateTime : FieldType.String;

			var info = new FieldInfo(propertyName, fieldType, propertyName);

			Attachment.SetTag(column, info);

			return column;
		}
	}
}
