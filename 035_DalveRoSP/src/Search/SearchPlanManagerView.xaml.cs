/*
 * Lets the user rename search plans in place, type a row limit, edit a filter grid and pick
 * display and sort fields. Renaming starts from F2, a double click or a published rename request,
 * and each route ends in _EditListItem, which switches the selected item's EditableTextBlock into
 * edit mode. A mouse-up outside every list item switches it back, and the edited text is published
 * as SearchPlanNameUpdatedEvent. The injected fPubSub is shared by all of this. Unloaded drops its
 * subscriptions and records that in fIsUnsubscribed, so Loaded knows to subscribe again. The
 * filter grid's columns are built in code and commit a whole row on Enter or on a committed cell
 * edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;

using DalveRo.Library;
using DalveRo.SP.Widget;

using DalveRo.Wpf.Library.Extension;

using DalveRo.SP.Search.Event;

namespace DalveRo.SP.Search
{
  /// <summary>
  /// Interaction logic for SearchPlanManagerView.xaml
  /// </summary>
  internal partial class SearchPlanManagerView : System.Windows.Controls.UserControl
  {
    public SearchPlanManagerView()
    {
      InitializeComponent();
      // The columns read templates and styles from Resources by key, so they are built only after
      // InitializeComponent has loaded the XAML.
      _Initialize();
      // The first subscription comes from the PubSub setter; Loaded only subscribes again after an
      // unload.
      Loaded += OnSearchPlanManagerViewLoaded;
    }

    #region Constructor injection
    /// <summary>
    /// Only an assignment made while the field is null takes effect and subscribes the rename
    /// handler. Later assignments are ignored, so the handler is not subscribed twice.
    /// </summary>
    [Microsoft.Practices.Unity.Dependency]
    public IPubSub PubSub
    {
      set
      {
        if (fPubSub == null){
          fPubSub = value;
          fPubSub.Subscribe<SearchPlanNameUpdateRequestedEvent>(_SearchPlanNameUpdateRequested);
        }
      }
    }
    #endregion

    #region Event handlers
    #region Methods used to commit in-place editing
    private void OnSearchViewMouseUp(object sender, MouseButtonEventArgs e)
    {
      var evtSource       = e.OriginalSource as DependencyObject;
      var selectedItem    = evtSource.FindVisualSelfOrAncestor<ListBoxItem>();
      var editableText    = _FindEditableTextBlock();

      // selectedItem here is the item under the click, not the selected one. A click on any list
      // item leaves the edit open.
      if (selectedItem == null
        &&  editableText != null
        &&  editableText.IsInEditMode){
        editableText.IsInEditMode = false;
      }
    }
    #endregion

    #region Methods used to edit SearchPlan name
    private void OnSearchListKeyDown(object sender, KeyEventArgs e)
    {
      // Handled is set only when editing really started, so an F2 that starts nothing keeps
      // routing.
      if (e.Key == Key.F2 && _EditListItem(e.OriginalSource as DependencyObject)){
        e.Handled = true;
      }
    }

    private void OnSearchListMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (_EditListItem(e.OriginalSource as DependencyObject)){
        e.Handled = true;
      }
    }
    #endregion

    #region Methods used to input Row Limit
    private void OnRowLimitPreviewTextInput(object sender, TextCompositionEventArgs e)
    {
      // Blocks text that does not parse as an int, and a 0 typed into an empty box. Example: "a"
      // is blocked, "0" into an empty box is blocked, and "0" after "5" gives "50".
      var canInput = int.TryParse(e.Text, out int inputNum)
                  && !_IsLeadingZero(inputNum)
                  ;
      e.Handled = !canInput;
    }

    private void OnRowLimitLostFocus(object sender, RoutedEventArgs e)
    {
      // Leaving the box empty is not kept as a value; it falls back on focus loss.
      if (string.IsNullOrEmpty(uxRowLimit.Text)){
        uxRowLimit.Text = "1000"; // 1000 is the default limit
      }
    }    
    #endregion

    #region Methods used to update SearchPlan
    private void OnSearchTextUpdated(object sender, RoutedEventArgs e)
    {
      // Only updates raised by an EditableTextBlock are published; any other source is ignored.
      var editableText = e.OriginalSource as EditableTextBlock;
      if (editableText != null){
        fPubSub.Publish(new SearchPlanNameUpdatedEvent(editableText.Text));
      }
    }
    #endregion

    #region Methods used to handle Filter editing
    private void OnFilterListSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      // A change that only removed cells from the selection starts no edit. Adding a cell enters
      // edit mode at once, so one click is enough to edit it.
      if (e.AddedCells.Count == 0){
        return;
      }
      uxFilterList.BeginEdit();
    }

    private void OnFilterListPreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
    {
      // A cell that holds a combo box gets its drop-down opened; any other cell gets its text box
      // focused instead.
      var prepared = _PrepareEditingComboBox(e.EditingElement);
      if (!prepared){
        _PrepareEditingTextBox(e.EditingElement);
      }
    }

    private void OnFilterListCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      // A cancelled cell edit commits nothing; a committed cell edit commits the whole row.
      if (e.EditAction == DataGridEditAction.Commit){
        _CommitFilterList();
      }
    }

    private void OnFilterListKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Return){
        _CommitFilterList();
        e.Handled = true; // do not let the Enter key to leak
      }
    }
    #endregion

    #region Methods used to select display and sort fields
    /// <summary>
    /// The list's selected fields go to its manager, which deletes those on its Delete command and
    /// waits, while it deletes, for this selection to shrink as the list does.
    /// </summary>
    private void OnDisplayFieldsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var fields = uxDisplayFields.DataContext as ISearchFieldsViewModel;
      if (fields != null){
        fields.DisplayFieldsManager.SelectionChangedCommand.Execute(uxDisplayFields.SelectedItems);
      }
    }

    private void OnOrderFieldsSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var fields = uxOrderFields.DataContext as ISearchFieldsViewModel;
      if (fields != null){
        fields.OrderByFieldsManager.SelectionChangedCommand.Execute(uxOrderFields.SelectedItems);
      }
    }

    /// <summary>
    /// The plan no longer shown keeps no selected fields, so a later Delete on its lists never
    /// waits for a field they do not show.
    /// </summary>
    private void OnSearchFieldHostDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var fields = e.OldValue as ISearchFieldsViewModel;
      if (fields != null){
        // An empty array tells each manager that nothing is selected.
        fields.DisplayFieldsManager.SelectionChangedCommand.Execute(new object[0]);
        fields.OrderByFieldsManager.SelectionChangedCommand.Execute(new object[0]);
      }
    }
    #endregion

    private void OnSearchPlanManagerViewUnloaded(object sender, RoutedEventArgs e)
    {
      if (fPubSub != null){
        // Drops every subscription when unloaded and keeps the field, so loading again
        // subscribes again.
        fPubSub.UnsubscribeAll();
        fIsUnsubscribed = true;
      }
    }

    private void OnSearchPlanManagerViewLoaded(object sender, RoutedEventArgs e)
    {
      // Subscribes again only after Unloaded dropped the subscriptions, so the first Loaded after
      // injection adds no second subscription.
      if (fPubSub != null && fIsUnsubscribed){
        fPubSub.Subscribe<SearchPlanNameUpdateRequestedEvent>(_SearchPlanNameUpdateRequested);
        fIsUnsubscribed = false;
      }
    }

    private void _SearchPlanNameUpdateRequested(SearchPlanNameUpdateRequestedEvent evt)
    {
      // A rename requested elsewhere always targets the list's selected item, and does nothing if
      // that item has no container.
      var selectedItem = _SelectedListBoxItem;
      if (selectedItem != null)
      {
        _EditListItem(selectedItem);
      }
    }

    #endregion

    private ListBoxItem _SelectedListBoxItem
    {
      get {
        // ContainerFromItem gives null when nothing is selected or the selected item has no
        // generated container, so callers must handle null.
        return uxSearchList.ItemContainerGenerator.ContainerFromItem(uxSearchList.SelectedItem) as ListBoxItem;
      }
    }

    private void _Initialize()
    {
      _InitializeFilterList();
    }    

    private bool _EditListItem(DependencyObject evtSource)
    {
      // Editing is refused unless the event came from inside a list item and a plan is selected.
      // The text block that opens always belongs to the selected item, found through
      // _FindEditableTextBlock.
      return _ShouldEditListItem(evtSource)
          && _DisplayEditableTextArea();
    }

    private bool _ShouldEditListItem(DependencyObject evtSource)
    {
      return evtSource != null
          && uxSearchList.SelectedItem != null
          && evtSource.FindVisualSelfOrAncestor<ListBoxItem>() != null;
    }

    private bool _DisplayEditableTextArea()
    {
      var editableText = _FindEditableTextBlock();
      if (editableText == null){
        return false;
      }
      editableText.IsInEditMode = true;
      return true;
    }

    private EditableTextBlock _FindEditableTextBlock()
    {
      var selectedItem = _SelectedListBoxItem;
      return selectedItem != null ? selectedItem.FindVisualChild<EditableTextBlock>() : null;
    }

    private bool _IsLeadingZero(int inputNum)
    {
      // Only a 0 typed into an empty box counts, so "05" cannot be typed but "50" and "0" after
      // other digits can.
      return string.IsNullOrEmpty(uxRowLimit.Text) && inputNum == 0;
    }

    private void _InitializeFilterList()
    {
      // The columns are added in Combiner, Field, Selector, Value order. Combiner has no width set
      // here. The star widths 1, 0.6 and 1.4 split the remaining width: with 300 px left, 300 / 3
      // = 100 per star, so Field gets 100, Selector 60 and Value 140.
      var uxCombinerColumn = new DataGridTemplateColumn
      {
        Header              = "Combiner",
        CellStyle           = Resources["XDataGridCell"] as System.Windows.Style,
        CellTemplate        = Resources["uxCombinerTemplate"] as DataTemplate,
        CellEditingTemplate = Resources["uxCombinerEditingTemplate"] as DataTemplate,
        SortMemberPath      = "Name",
      };

      var uxFieldColumn = new DataGridTemplateColumn
      {
        Header              = "Field",
        CellStyle           = Resources["XDataGridCell"] as System.Windows.Style,
        CellTemplate        = Resources["uxFieldTemplate"] as DataTemplate,
        CellEditingTemplate = Resources["uxFieldEditingTemplate"] as DataTemplate,
        SortMemberPath      = "DisplayName",
        Width               = new DataGridLength(1, DataGridLengthUnitType.Star),
      };

      var uxSelectorColumn = new DataGridTemplateColumn
      {
        Header              = "Selector",
        CellStyle           = Resources["XDataGridCell"] as System.Windows.Style,
        CellTemplate        = Resources["uxSelectorTemplate"] as DataTemplate,
        CellEditingTemplate = Resources["uxSelectorEditingTemplate"] as DataTemplate,
        SortMemberPath      = "Name",
        Width               = new DataGridLength(0.6, DataGridLengthUnitType.Star),
      };

      var uxValueColumn = new DataGridTemplateColumn
      {
        Header              = "Value",
        CellStyle           = Resources["XDataGridCell"] as System.Windows.Style,
        CellTemplate        = Resources["uxValueTemplate"] as DataTemplate,
        CellEditingTemplate = Resources["uxValueEditingTemplate"] as DataTemplate,
        SortMemberPath      = "Value",
        Width               = new DataGridLength(1.4, DataGridLengthUnitType.Star),
      };

      uxFilterList.Columns.Add(uxCombinerColumn);
      uxFilterList.Columns.Add(uxFieldColumn);
      uxFilterList.Columns.Add(uxSelectorColumn);
      uxFilterList.Columns.Add(uxValueColumn);
    }

    private static bool _PrepareEditingComboBox(DependencyObject cell)
    {
      // Returns whether a combo box was found, so the caller tries a text box only when none was.
      // An already open drop-down is left as it is.
      var combobox = cell.GetVisualDescendent<ComboBox>();
      if (combobox != null && !combobox.IsDropDownOpen){
        combobox.IsDropDownOpen = true;
      }
      return combobox != null;
    }

    private static bool _PrepareEditingTextBox(DependencyObject cell)
    {
      var textbox = cell.GetVisualDescendent<TextBox>();
      // Focusing the text box lets typing go straight into the cell without a further click.
      if (textbox != null && !textbox.IsFocused) {
        textbox.Focus();
      }
      return textbox != null;
    }

    private void _CommitFilterList()
    {
      // CommitEdit can raise CellEditEnding with a Commit action, whose handler calls back here.
      // The flag makes that nested call return at once instead of committing again.
      if (!fIsManualEditCommit) {
        fIsManualEditCommit = true;
        uxFilterList.CommitEdit(DataGridEditingUnit.Row, true);
        fIsManualEditCommit = false;
      }
    }

    #region Private data
    private IPubSub fPubSub;
    /// <summary>
    /// True only while _CommitFilterList is inside its CommitEdit call.
    /// </summary>
    private bool    fIsManualEditCommit;
    /// <summary>
    /// Set when Unloaded drops the subscriptions and cleared when Loaded subscribes again.
    /// </summary>
    private bool    fIsUnsubscribed;
    #endregion

  }
}
