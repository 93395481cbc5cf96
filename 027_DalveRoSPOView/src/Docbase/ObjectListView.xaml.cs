using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Interaction logic for ObjectListView.xaml
    /// </summary>
    internal sealed partial class ObjectListView : UserControl
    {
        /// <summary>
        /// Subscribing here, before Loaded, lets the one-time handlers catch the first load.
        /// </summary>
        public ObjectListView()
        {
            InitializeComponent();
            _Subscribe();
            DataContextChanged += (s, e) => _Attach(e.OldValue as ObjectListViewModel, e.NewValue as ObjectListViewModel);
        }
        public static DependencyProperty ContainerOnlyProperty = DependencyProperty.Register(
            "ContainerOnly", typeof(bool), typeof(ObjectListView),
            new UIPropertyMetadata(_ContainerOnlyChanged)
        );
        public bool ContainerOnly
        {
            get { return (bool)GetValue(ContainerOnlyProperty); }
            set { SetValue(ContainerOnlyProperty, value); }
        }
        private static void _ContainerOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as ObjectListView;
            if (view != null)
            {
                // Relies on Filter being set; unload keeps it for the next load.
                view.Filter.ContainerOnly = (bool)e.NewValue;
            }
        }
        public ICommand ClearSortCommand
        {
            // Builds a new command on every read.
            get { return new DelegateCommand(_ClearSort, _CanClearSort); }
        }
        private bool _CanClearSort()
        {
            return true;
        }
        private void _ClearSort()
        {
            // Reloading the grid drops any column sort.
            uxObjectList.Reload();
            uxObjectList.BeginFocus();
        }
        public ObjectItemFilter Filter { get; private set; } = new ObjectItemFilter();
        // impl
        private void _Subscribe()
        {
            Loaded += _Loaded;
            uxObjectList.Loaded += uxObjectList_Loaded;
            Unloaded += _Unloaded;
        }
        private void _Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes at once so that moving the view in the visual tree does not set the
            // filter up twice.
            Loaded -= _Loaded;
            _Initialize();
        }
        private void uxObjectList_Loaded(object sender, RoutedEventArgs e)
        {
            uxObjectList.Loaded -= uxObjectList_Loaded;
            var setFilter = new System.Action(() =>
            {
                Filter.Connect();
            });
            // Connect is posted to the dispatcher so it runs after the grid has finished loading.
            Dispatcher.BeginInvoke(setFilter, new object[] { });
        }
        private void _Unloaded(object sender, RoutedEventArgs e)
        {
            // After unload the Filter is kept, since the search box binds it, and the handlers are
            // subscribed again so the next load sets it up anew.
            Unloaded -= _Unloaded;
            Filter?.Purge();
            Loaded -= _Loaded;
            uxObjectList.Loaded -= uxObjectList_Loaded;
            _Subscribe();
            fDnDHandler?.ShutDown();
            fDnDHandler = null;
        }
        private void _Initialize()
        {
            string[] names = { "Title", "FileLeafRef" };
            Filter.SetUp(uxObjectList, names);
            // Rows are dragged to the editor through the model's drag source.
            fDnDHandler = new ItemsControlDnDHandler<object, DataGridRow>(uxObjectList)
            {
                CanDrag = item => (DataContext as IDragSource)?.CanDrag(item) ?? false,
                StartDrag = item => (DataContext as IDragSource)?.StartDrag(item),
                EndDrag = () => (DataContext as IDragSource)?.EndDrag()
            };
        }
        private ItemsControlDnDHandler<object, DataGridRow> fDnDHandler;
        /// <summary>
        /// The columns follow the model's Fields, built as the results grid builds them.
        /// </summary>
        private void _Attach(ObjectListViewModel old, ObjectListViewModel model)
        {
            if (old?.Fields != null) { old.Fields.CollectionChanged -= _FieldsChanged; }
            if (model == null) { return; }
            model.Fields.CollectionChanged += _FieldsChanged;
            _FieldsChanged(model.Fields, null);
        }
        private void _FieldsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FieldColumns.Build(uxObjectList, (FieldCollection)sender);
        }
        /// <summary>
        /// The grid's multi-selection cannot be bound, so it is handed to the model, whose actions
        /// and delete act on the selected entries.
        /// </summary>
        private void uxObjectList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is ObjectListViewModel vm) { vm.SelectedItems = uxObjectList.SelectedItems; }
        }
        /// <summary>
        /// The menu asks the model for the actions of the entry it opens on; on the empty area there
        /// is no context entry and the actions are those of the container.
        /// </summary>
        private void uxObjectList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            if (DataContext is ObjectListViewModel vm) { vm.ContextItem = e.OriginalSource.FindDataGridRow()?.Item as IObjectItem; vm.FetchActionsCommand.Execute(null); }
        }
    }
}
