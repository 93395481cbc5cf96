/*
 * Code-behind for a dialog that edits table column definitions, along with the models it binds to
 * and a small position value class. Columns are listed in a DataGrid. A left press on a column row
 * starts a drag, mouse moves show a popup and select the row under the pointer, and release moves
 * the dragged column to that row's place. IsEditing and IsDragging keep cell editing and dragging
 * apart. TableData.Consolidate pads the column list with empty columns up to Cols.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.MD
{
   public partial class TableView
   {
      /// <summary>
      /// Backing store for DraggedItem; it has no default value, so it starts null.
      /// </summary>
      public static readonly DependencyProperty DraggedItemProperty = DependencyProperty.Register("DraggedItem", typeof(ColumnData), typeof(TableView));

      // Ctor //

#pragma warning disable CS0612

      public TableView()
      {
         InitializeComponent();

         SourceInitialized += TableView_SourceInitialized;
         IsVisibleChanged += TableView_IsVisibleChanged;

         MouseMove += TableView_MouseMove;
         MouseLeftButtonUp += TableView_MouseLeftButtonUp;

         uxColumns.BeginningEdit += UxColumns_BeginningEdit;
         uxColumns.CellEditEnding += UxColumns_CellEditEnding;
         uxColumns.PreviewMouseLeftButtonDown += UxColumns_PreviewMouseLeftButtonDown;
         uxColumns.LoadingRow += UxColumns_LoadingRow;
      }

#pragma warning restore

      // Events //

      private void TableView_SourceInitialized(object sender, System.EventArgs e)
      {
         this.HideMinMaxButtons();
      }

      private void UxColumns_LoadingRow(object sender, DataGridRowEventArgs e)
      {
         // Rows whose item is not a ColumnData, such as the grid's new-item placeholder, get a
         // marker header and an add-column tooltip.
         if (!(e.Row.Item is ColumnData))
         {
            e.Row.Header = "✲";
            e.Row.ToolTip = Nls.TableView_Add_Column;
         }
      }

      // Events //
 
      private void TableView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         if (IsVisible)
         {
            // Unsubscribes so the grid receives focus only the first time the window becomes
            // visible.
            IsVisibleChanged -= TableView_IsVisibleChanged;
            uxColumns.BeginFocus();
         }
      }

      private void uxOK_Click(object sender, RoutedEventArgs e)
      {
         DialogResult = true;
      }

      private void uxColumns_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
      {
         switch (e.PropertyName)
         {
            case "Header":
               e.Column.Header = Nls.TableView_Header;
               e.Column.Width = 200;
               break;
            case "Alignment":
               e.Column.Header = Nls.TableView_Alignment;
               e.Column.Width = 185;
               break;
         }
      }

      // Properties //

      public ColumnData DraggedItem
      {
         get { return (ColumnData)GetValue(DraggedItemProperty); }
         set { SetValue(DraggedItemProperty, value); }
      }

      public bool IsEditing { get; set; }

      private void UxColumns_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
      {
         IsEditing = true;

         // Starting an edit cancels a pending drag, closing the popup and ending read-only mode.
         if (IsDragging)
         {
            _ResetDragDrop();
         }
      }

      private void UxColumns_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
      {
         IsEditing = false;
      }

      // Drag'n drop header definitions //

      public bool IsDragging { get; set; }

      private void UxColumns_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         // No drag starts while a cell is being edited.
         if (IsEditing) return;

         var ctrl = sender as Control;
         var row = ctrl.TryFindFromPoint<DataGridRow>(e.GetPosition(uxColumns));

         // A press outside any row, on a row being edited, or on the placeholder row does not
         // start a drag.
         if (row == null || row.IsEditing || !(row.Item is ColumnData)) return;

         IsDragging = true;
         DraggedItem = (ColumnData)row.Item;
      }

      private void TableView_MouseMove(object sender, MouseEventArgs e)
      {
         // Acts only while a drag is active and the left button is still held.
         if (!IsDragging || (e.LeftButton != MouseButtonState.Pressed)) return;

         if (!uxPopup.IsOpen)
         {
            // The grid goes read-only during the drag so moving over cells cannot start an edit.
            uxColumns.IsReadOnly = true;
            uxPopup.IsOpen = true;
         }

         var uxPopupSize = new Size(uxPopup.ActualWidth, uxPopup.ActualHeight);
         // The popup follows the pointer, placed at its position relative to the window.
         uxPopup.PlacementRectangle = new Rect(e.GetPosition(this), uxPopupSize);

         var dropPoint = e.GetPosition(uxColumns);
         var row = uxColumns.TryFindFromPoint<DataGridRow>(dropPoint);
         if (row != null && row.Item is ColumnData)
         {
            // The selection marks the drop target that is read back on release.
            uxColumns.SelectedItem = row.Item;
         }
      }

      private void TableView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         if (!IsDragging || IsEditing) return;

         var targetItem = (ColumnData)uxColumns.SelectedItem;

         // Dropping on the dragged item itself, or with nothing selected, only resets the drag.
         if ((targetItem != null) && (!ReferenceEquals(DraggedItem, targetItem)))
         {
            var cs = ((TableData)DataContext).Columns;
            // Removing first shifts the later indices, so the target's index is read afterwards
            // and the dragged column lands just before it. For example, moving A onto C in [A,B,C]
            // gives [B,A,C], and moving C onto A gives [C,A,B].
            cs.Remove(DraggedItem);
            var idx = cs.IndexOf(targetItem);
            cs.Insert(idx, DraggedItem);

            uxColumns.SelectedItem = DraggedItem;
         }

         // Runs on every release during a drag, including one without any movement.
         _ResetDragDrop();
      }

      private void _ResetDragDrop()
      {
         IsDragging = false;
         uxPopup.IsOpen = false;
         uxColumns.IsReadOnly = false;
      }
   }

   //////////////////////
   // TableView models //
   //////////////////////

   public sealed class ColumnData : BindableBase
   {
      private string fHeader = string.Empty;
      private Alignment fAlignment;

      public string Header
      {
         get { return fHeader; }
         set { if (SetProperty(ref fHeader, value)) { OnPropertyChanged(() => Header); } }
      }

      public Alignment Alignment
      {
         get { return fAlignment; }
         set { if (SetProperty(ref fAlignment, value)) { OnPropertyChanged(() => Alignment); } }
      }
   }

   public sealed class TableData : BindableBase
   {
      private int fCols = 2;
      private int fRows = 2;

      public TableData()
      {
         Columns = new ObservableCollection<ColumnData>();
      }

      public ObservableCollection<ColumnData> Columns { get; private set; }

      public int Cols
      {
         get { return fCols; }
         set { if (SetProperty(ref fCols, value)) { OnPropertyChanged(() => Cols); } }
      }

      public int Rows
      {
         get { return fRows; }
         set { if (SetProperty(ref fRows, value)) { OnPropertyChanged(() => Rows); } }
      }

      public void Consolidate()
      {
         // Cols never drops below the number of existing columns. It is assigned through the
         // field, so no Cols change notification is raised.
         fCols = System.Math.Max(fCols, Columns.Count);
         // Example: Cols 4 with 1 column adds 3 empty columns; Cols 2 with 3 columns raises Cols
         // to 3 and adds none.
         var gap = fCols - Columns.Count;
         for (var i = 0; i < gap; i++)
         {
            Columns.Add(new ColumnData());
         }
      }

   }

   internal sealed class ViewPosition
   {
      /// <summary>
      /// None and End are shared instances with an empty id; End carries int.MaxValue as
      /// ExtraLines.
      /// </summary>
      public static readonly ViewPosition None = new ViewPosition(string.Empty, 0);
      public static readonly ViewPosition End = new ViewPosition(string.Empty, int.MaxValue);

      public ViewPosition(string id, int extraLines)
      : this(id, extraLines, 0)
      {
         Id = id;
         ExtraLines = extraLines;
      }

      public ViewPosition(string id, int extraLines, double visualOffset)
      {
         Id = id;
         ExtraLines = extraLines;
         VisualOffset = visualOffset;
      }

      public string Id { get; private set; }
      public int ExtraLines { get; private set; }
      public double VisualOffset { get; private set; }
   }
}
