/*
 * Code-behind for a site dashboard view that shows a container tree, a node list grid, a filter
 * panel and a quick-filter popup. When the event bus is injected, the view subscribes to events
 * that select a node, rebuild the grid's columns from a display profile or field list, close the
 * filter panel and open the quick filter. Helper objects built in the constructor take over the
 * tree context menu, tree and row visibility, Tab keys in the grid and popup keys. Keyboard focus
 * is saved when a popup or panel opens and restored when it closes. On unload the view shuts down
 * its helpers, drops its subscriptions and clears its bindings and content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using DalveRo.Library;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.Library.Profile.Core;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Event;
using DalveRo.SP.Module.Dashboard.Site.Event;
using DalveRo.SP.View;
using DalveRo.SP.Widget;
using DalveRo.Wpf.Library.Attribute;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Extension;
using DalveRo.Wpf.Library.Util;
using DalveRo.Wpf.Library.Widget;
using DalveRo.Wpf.Library.Widget.Adorner;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Unity;

namespace DalveRo.SP.Module.Dashboard.Site {
    /// <summary>
    /// Interaction logic for SiteView.xaml
    /// </summary>
    internal partial class SiteView {
        /// <summary>
        /// InitializeComponent has to run before _Initialize, because each helper is handed one of
        /// the named controls that it creates.
        /// </summary>
        public SiteView() {
            InitializeComponent();
            _Initialize();
        }

        /// <summary>
        /// Only the first assignment is kept, so a second injection neither swaps the bus nor
        /// subscribes the handlers twice; every subscription is dropped again in _ShutDownSelf.
        /// </summary>
        [Dependency]
        public IPubSub PubSub {
            set {
                if (fPubSub == null) {
                    fPubSub = value;
                    fPubSub.Subscribe<SelectionBringIntoViewRequestedEvent>(_OnSelectionBringIntoViewRequested);
                    fPubSub.Subscribe<NodeListViewSettingRemovedEvent>(_OnViewSettingRemoved);
                    fPubSub.Subscribe<NodeListViewSettingChangedEvent>(_OnViewSettingChanged);
                    fPubSub.Subscribe<NodeListViewSettingUpdatedEvent>(_OnViewSettingUpdated);
                    fPubSub.Subscribe<ApplyFilterRequestedEvent>(_OnApplyFilterRequested);
                    fPubSub.Subscribe<ShowQuickFilterRequestedEvent>(_OnShowQuickFilterRequested);
                }
            }
        }

        /// <summary>
        /// Used to build localized column headers, so it must be set before any view-setting event
        /// rebuilds the columns.
        /// </summary>
        [Dependency]
        public IL10NService L10NService { private get; set; }

        private void _OnSelectionBringIntoViewRequested(SelectionBringIntoViewRequestedEvent evt) {
            uxNodeList.SelectedItem = evt.Node;
        }

        /// <summary>
        /// The inline panels take this view's services, as the action window hands them on; they
        /// are not resolved through the container themselves.
        /// </summary>
        private void OnSiteViewLoaded(object sender, RoutedEventArgs e) {
            uxSiteInlineView.L10NService = L10NService;
            uxSiteInlineView.PubSub = fPubSub;
        }

        private void OnSiteViewMouseUp(object sender, MouseButtonEventArgs e) {
            uxCreateFolder.Cancel();
        }

        /// <summary>
        /// A press anywhere in the search view cancels folder creation, except a press whose source
        /// is the create-folder control itself, which keeps its edit open.
        /// </summary>
        private void OnSearchViewPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            if (!ReferenceEquals(e.Source, uxCreateFolder)) {
                uxCreateFolder.Cancel();
            }
        }

        private void _OnContainerTreePreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            fTreeContextMenuSource.OnPreviewMouseRightButtonUp(e);
        }

        /// <summary>
        /// When the grid gains focus with nothing selected, the first row is selected so keyboard
        /// navigation has a starting point.
        /// </summary>
        private void OnNodeListGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            if (uxNodeList.SelectedIndex == -1) {
                uxNodeList.SelectedIndex = 0;
            }
        }

        private void OnNodeListPreviewKeyDown(object sender, KeyEventArgs e) {
            fNodeListTabKeyHandler.Handle(e);
        }

        private void OnNodeListPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            fSortInfoHandler.SortColumn(e.FindColumnHeader());
        }

        /// <summary>
        /// On a row, the selection is adjusted before command states are refreshed, so the context
        /// menu acts on the row under the pointer.
        /// </summary>
        private void OnNodeListPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e) {
            var row = (e.OriginalSource as DependencyObject).FindVisualAncestor<DataGridRow>();
            if (row != null) {
                _UpdateNodeListSelectionForContextMenu(row);
                CommandMode mode = _QueryCommandMode();
                _UpdateNodeListContextMenu(mode);
            }
            else {
                // Disable context menu for DataGrid Header
                e.Handled = true;
            }
        }

        /// <summary>
        /// Holding either Shift key at the moment of the click gives Advance; otherwise Simple.
        /// </summary>
        private static CommandMode _QueryCommandMode() {
            bool isShiftPressed = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            return isShiftPressed ? CommandMode.Advance : CommandMode.Simple;
        }

        /// <summary>
        /// The grid's own sort is cancelled by Handled; instead a request carrying the sort
        /// handler's current info is published, so sorting is done by a subscriber.
        /// </summary>
        private void OnNodeListSorting(object sender, DataGridSortingEventArgs e) {
            fPubSub.Publish(new SortNodeListRequestedEvent(fSortInfoHandler.SortInfo));
            e.Handled = true;
        }

        /// <summary>
        /// The check state is toggled here by hand; checked shows vertical lines only, unchecked
        /// shows none.
        /// </summary>
        private void OnViewGridlineClick(object sender, RoutedEventArgs e) {
            if (sender is MenuItem mi) {
                mi.IsChecked = !mi.IsChecked;
                uxNodeList.GridLinesVisibility = mi.IsChecked ? DataGridGridLinesVisibility.Vertical : DataGridGridLinesVisibility.None;
            }
        }

        /// <summary>
        /// Focus is saved before moving to the panel, so closing it with Escape or an applied
        /// filter can return it.
        /// </summary>
        private void OnFilterViewOpened(object sender, EventArgs e) {
            _SaveFocus();
            uxFilterPanel.Focus();
        }

        private void OnFilterPanelPreviewKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                uxFilterView.IsChecked = false;
                e.Handled = true;
                _RestoreFocus();
            }
        }

        private void OnQuickFilterPopupOpened(object sender, EventArgs e) {
            _SaveFocus();
            fQuickFilterHandler.OnPopupOpened(sender, e);
        }

        /// <summary>
        /// The popup handler sees the key first; Return then publishes the trimmed query text.
        /// </summary>
        private void OnQuickFilterPopupPreviewKeyDown(object sender, KeyEventArgs e) {
            fQuickFilterHandler.OnPopupPreviewKeyDown(sender, e);
            if (e.Key == Key.Return) {
                _RequestQuickFilter();
            }
        }

        private void OnQuickFilterPopupClosed(object sender, EventArgs e) {
            fQuickFilterHandler.OnPopupClosed(sender, e);
            _RestoreFocus();
        }

        private void OnSiteViewUnloaded(object sender, RoutedEventArgs e) {
            _ShutDownSelf();
        }

        /// <summary>
        /// Columns are cleared first; without this the new columns would be appended after the old
        /// ones.
        /// </summary>
        private void _OnViewSettingChanged(NodeListViewSettingChangedEvent evt) {
            _ResetNodeListViewSetting();
            _UpdateNodeListViewSetting(evt.FieldsDisplayProfile);
        }

        private void _OnViewSettingRemoved(NodeListViewSettingRemovedEvent evt) {
            _ResetNodeListViewSetting();
        }

        private void _OnViewSettingUpdated(NodeListViewSettingUpdatedEvent evt) {
            _ResetNodeListViewSetting();
            _UpdateNodeListViewSetting(evt.DisplayFields);
        }

        /// <summary>
        /// An applied filter closes the panel and returns focus to where it was when the panel
        /// opened.
        /// </summary>
        private void _OnApplyFilterRequested(ApplyFilterRequestedEvent evt) {
            uxFilterView.IsChecked = false;
            _RestoreFocus();
        }

        private void _OnShowQuickFilterRequested(ShowQuickFilterRequestedEvent evt) {
            uxQuickFilter.IsChecked = true;
        }

        private void _Initialize() {
            fQuickFilterHandler = new PopupTextBoxHandler(uxQuickFilterValue, uxQuickFilter);
            fTreeContextMenuSource = new TreeContextMenuSource(uxContainerTree);
            fTreeItemVisibilityHandler = new TreeItemVisibilityHandler(uxContainerTree);
            fDataGridRowVisibilityHandler = new DataGridRowVisibilityHandler(uxNodeList);
            fNodeListTabKeyHandler = new TabKeyHandler(uxNodeList);
        }

        /// <summary>
        /// Null when the DataContext does not implement ICommandAware.
        /// </summary>
        private ICommandAware _ContextMenuSource {
            get { return DataContext as ICommandAware; }
        }

        /// <summary>
        /// The default view of the current ItemsSource, cast to ListCollectionView; it is null when
        /// ItemsSource is null.
        /// </summary>
        private ListCollectionView _NodeCollectionSource {
            get { return (ListCollectionView)CollectionViewSource.GetDefaultView(uxNodeList.ItemsSource); }
        }

        /// <summary>
        /// A right-click inside an existing multi-selection keeps it; a click on an unselected row
        /// replaces the selection with that row alone, e.g. rows A and B selected, right-click C
        /// leaves only C selected.
        /// </summary>
        private void _UpdateNodeListSelectionForContextMenu(DataGridRow row) {
            if (!uxNodeList.SelectedItems.Contains(row.DataContext)) {
                uxNodeList.SelectedItems.Clear();
                row.IsSelected = true;
            }
        }

        private void _UpdateNodeListContextMenu(CommandMode mode) {
            _ContextMenuSource.UpdateCommandStates(null, mode);
        }

        private void _ResetNodeListViewSetting() {
            uxNodeList.Columns.Clear();
        }

        /// <summary>
        /// An invalid profile adds nothing, so the grid stays without columns after the reset.
        /// </summary>
        private void _UpdateNodeListViewSetting(IFieldsDisplayProfile profile) {
            if (profile.IsValid) {
                IOrderInfo[] orders = profile.OrderInfoCollection.ToArray();
                var columns = _CreateDataGridColumns(profile, orders);
                uxNodeList.Columns.AddRange(columns);
            }
        }

        /// <summary>
        /// Column order is Lock, then Name if the profile has FileLeafRef or LinkFilename, then
        /// Version, then every other field except those four names. For fields DocIcon,
        /// FileLeafRef, Title, Modified this gives Lock, Name, Version, Title, Modified. The
        /// iterator is lazy and runs when AddRange enumerates it.
        /// </summary>
        private IEnumerable<DataGridColumn> _CreateDataGridColumns(IFieldsDisplayProfile profile, IOrderInfo[] orders) {
            yield return _CreateDataGridColumnForLock();

            var nameFieldInfo = profile.FindFieldInfo(new[] {"FileLeafRef", "LinkFilename"});
            if (nameFieldInfo != null) {
                yield return _YieldDataGridColumnForName(orders, nameFieldInfo);
            }

            yield return _CreateDataGridColumnForVersion();

            var processedFieldNames = new[] {"DocIcon", "FileLeafRef", "LinkFilename", "_UIVersionString"};
            var selectedFieldInfo = profile.SelectFieldInfoExcept(processedFieldNames);
            foreach (var fieldInfo in selectedFieldInfo) {
                yield return _YieldDataGridColumnForField(orders, fieldInfo);
            }
        }

        /// <summary>
        /// Unlike the profile overload, this one has no validity check and no sort orders.
        /// </summary>
        private void _UpdateNodeListViewSetting(IEnumerable<IFieldInfo> displayFields) {
            var columns = _CreateDataGridColumns(displayFields);
            uxNodeList.Columns.AddRange(columns);
        }

        /// <summary>
        /// Here the Name column is always present, built from a default when no name field is
        /// listed. No Version column is added unless it is one of the given fields. Empty order
        /// arrays mean no column gets a sort arrow.
        /// </summary>
        private IEnumerable<DataGridColumn> _CreateDataGridColumns(IEnumerable<IFieldInfo> displayFields) {
            yield return _CreateDataGridColumnForLock();

            // Materialized once so the name lookup and the later filtering do not enumerate the
            // source twice.
            var fieldInfoItems = displayFields as IFieldInfo[] ?? displayFields.ToArray();

            var nameFieldInfo = _FindOrCreateNameFieldInfo(fieldInfoItems);
            yield return _YieldDataGridColumnForName(new IOrderInfo[0], nameFieldInfo);

            var restFieldInfo = fieldInfoItems.Where(f => !f.Name.Match(nameFieldInfo.Name));
            foreach (var fieldInfo in restFieldInfo) {
                yield return _YieldDataGridColumnForField(new IOrderInfo[0], fieldInfo);
            }
        }

        /// <summary>
        /// The first field matching either name wins; if none does, a text field named FileLeafRef
        /// with a localized header stands in.
        /// </summary>
        private IFieldInfo _FindOrCreateNameFieldInfo(IEnumerable<IFieldInfo> fieldInfoItems) {
            IFieldInfo nameFieldInfo = fieldInfoItems.FirstOrDefault(
                f => f.Name.Match("FileLeafRef") || f.Name.Match("LinkFilename"));
            if (nameFieldInfo == null) {
                nameFieldInfo = new FieldInfo("FileLeafRef", FieldType.Text, L10NService["DashboardView_uxName"]);
            }
            return nameFieldInfo;
        }

        private DataGridColumn _YieldDataGridColumnForName(IEnumerable<IOrderInfo> orders, IFieldInfo nameFieldInfo) {
            var c = _CreateDataGridColumnForName(nameFieldInfo);
            _InitializeDataGridColumn(orders, c, nameFieldInfo);
            return c;
        }

        private DataGridColumn _YieldDataGridColumnForField(IEnumerable<IOrderInfo> orders, IFieldInfo fieldInfo) {
            var c = _CreateDataGridColumn(fieldInfo);
            _InitializeDataGridColumn(orders, c, fieldInfo);
            return c;
        }

        /// <summary>
        /// The header is localized, while the tag carries the fixed display text "Lock"; sorting
        /// uses the LockStatus entry of ViewData.
        /// </summary>
        private DataGridColumn _CreateDataGridColumnForLock() {
            var c = new DataGridTemplateColumn {
                Header = L10NService["DashboardView_uxLock"],
                CellStyle = Resources["XDataGridCell"] as Style,
                CellTemplate = (DataTemplate)FindResource("IconTemplate"),
                SortMemberPath = "ViewData[LockStatus]",
            };
            const string name = "LockStatus";
            const string text = "Lock";
            c.SetTag(new FieldInfo(name, FieldType.Text, text));
            return c;
        }

        /// <summary>
        /// The sort path is always the FileLeafRef entry, even when the chosen name field is
        /// LinkFilename.
        /// </summary>
        private DataGridColumn _CreateDataGridColumnForName(IFieldInfo fieldInfo) {
            var c = new DataGridTemplateColumn {
                Header = fieldInfo.DisplayName,
                CellStyle = Resources["XDataGridCell"] as Style,
                CellTemplate = (DataTemplate)FindResource("IconTextTemplate"),
                SortMemberPath = "ViewData[FileLeafRef]",
            };
            c.SetTag(fieldInfo);
            return c;
        }

        /// <summary>
        /// The tag is set here because _CreateDataGridColumn does not set one; this column never
        /// gets a sort arrow, since it does not pass through _InitializeDataGridColumn.
        /// </summary>
        private DataGridColumn _CreateDataGridColumnForVersion() {
            var fieldInfo = new FieldInfo("_UIVersionString", FieldType.Text, L10NService["DashboardView_uxVersion"]);
            var c = _CreateDataGridColumn(fieldInfo);
            c.SetTag(fieldInfo);
            return c;
        }

        /// <summary>
        /// Without an explicit path, the field name is wrapped as an indexer path, e.g. Modified
        /// becomes "ViewData[Modified]"; binding and sort path are the same, so the column sorts by
        /// the value it shows.
        /// </summary>
        private DataGridTextColumn _CreateDataGridColumn(IFieldInfo fieldInfo, string propertyPath = null) {
            string fieldPropertyPath = propertyPath ?? "ViewData[" + fieldInfo.Name + "]";
            return new DataGridTextColumn {
                Header = fieldInfo.DisplayName,
                Binding = fieldPropertyPath.ToOneWayBinding(),
                ElementStyle = _SelectElementStyle(fieldInfo),
                CellStyle = Resources["XDataGridCell"] as Style,
                SortMemberPath = fieldPropertyPath,
            };
        }

        /// <summary>
        /// The tag lets later code, such as _QueryFieldNameFromColumn, recover the field behind a
        /// column.
        /// </summary>
        private static void _InitializeDataGridColumn(IEnumerable<IOrderInfo> orders, DataGridColumn column, IFieldInfo fieldInfo) {
            column.SetTag(fieldInfo);
            _MarkColumnSortDirection(orders, fieldInfo.Name, column);
        }

        /// <summary>
        /// Takes the first order whose name equals the field name exactly and sets only the header
        /// arrow; no data is sorted here.
        /// </summary>
        private static void _MarkColumnSortDirection(IEnumerable<IOrderInfo> orders, string fieldName,
            DataGridColumn column) {
            var order = orders.FirstOrDefault(o => o.Name == fieldName);
            if (order != null) {
                column.SortDirection = order.IsAscending ? ListSortDirection.Ascending : ListSortDirection.Descending;
            }
        }

        /// <summary>
        /// Alignment follows the field type: dates and coordinates centered, numeric kinds
        /// right-aligned, all else left-aligned.
        /// </summary>
        private Style _SelectElementStyle(IFieldInfo fieldInfo) {
            switch (fieldInfo.Type) {
                case FieldType.Date:
                case FieldType.DateTime:
                case FieldType.GPSCoordinates:
                    return Resources["CenterAlignedDataGridTextElementStyle"] as Style;
                case FieldType.Currency:
                case FieldType.Counter:
                case FieldType.Number:
                case FieldType.Stars:
                    return Resources["RightAlignedDataGridTextElementStyle"] as Style;
                default:
                    return Resources["LeftAlignedDataGridTextElementStyle"] as Style;
            }
        }

        /// <summary>
        /// Reads back the field tag set by the column builders; a column without a tag yields an
        /// empty string.
        /// </summary>
        private static string _QueryFieldNameFromColumn(DataGridColumnHeader colHeader) {
            var fieldInfo = (IFieldInfo) colHeader.Column.GetTag();
            if (fieldInfo != null) {
                return fieldInfo.Name;
            }
            return String.Empty;
        }

        /// <summary>
        /// Text is trimmed first, so an empty or whitespace-only entry publishes nothing.
        /// </summary>
        private void _RequestQuickFilter() {
            string queryText = uxQuickFilterValue.Text.Trim();
            if (!string.IsNullOrEmpty(queryText)) {
                fPubSub.Publish(new ApplyQuickFilterRequestedEvent(queryText));
            }
        }

        /// <summary>
        /// A single slot: a second save before a restore overwrites the first.
        /// </summary>
        private void _SaveFocus() {
            fLastFocusedElement = Keyboard.FocusedElement;
        }

        /// <summary>
        /// The slot is cleared after use, so a repeated restore does nothing.
        /// </summary>
        private void _RestoreFocus() {
            if (fLastFocusedElement != null) {
                fLastFocusedElement.Focus();
                fLastFocusedElement = null;
            }
        }

        /// <summary>
        /// Handlers are shut down and nulled, so they are skipped on a later call. Filter and
        /// CustomSort are cleared on the default view, which is shared by anything viewing the same
        /// source, so they do not outlive this view. ItemsSource is detached only after that, since
        /// the default view is looked up through it.
        /// </summary>
        private void _ShutDownSelf() {
            if (fTreeItemVisibilityHandler != null) {
                fTreeItemVisibilityHandler.ShutDown();
                fTreeItemVisibilityHandler = null;
            }
            if (fDataGridRowVisibilityHandler != null) {
                fDataGridRowVisibilityHandler.ShutDown();
                fDataGridRowVisibilityHandler = null;
            }
            fPubSub.UnsubscribeAll();
            uxNodeList.Columns.Clear();
            if (_NodeCollectionSource != null) {
                _NodeCollectionSource.Filter = null;
                _NodeCollectionSource.CustomSort = null;
            }
            uxNodeList.ItemsSource = null;
            DataContext = null;
            Content = null;
        }

        /// <summary>
        /// Created at field initialization, so it already exists when the first header click or
        /// sort event arrives.
        /// </summary>
        private readonly DataGridSortInfoHandler fSortInfoHandler = new DataGridSortInfoHandler();

        private PopupTextBoxHandler          fQuickFilterHandler;
        private TreeContextMenuSource        fTreeContextMenuSource;
        private TreeItemVisibilityHandler    fTreeItemVisibilityHandler;
        private DataGridRowVisibilityHandler fDataGridRowVisibilityHandler;
        private TabKeyHandler                fNodeListTabKeyHandler;

        /// <summary>
        /// Set once by the PubSub property setter.
        /// </summary>
        private IPubSub          fPubSub;
        /// <summary>
        /// Element that had keyboard focus when the filter panel or quick-filter popup opened; null
        /// when nothing is saved.
        /// </summary>
        private IInputElement    fLastFocusedElement;
    }
}
