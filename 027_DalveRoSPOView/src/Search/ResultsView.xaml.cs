using System.Collections.Specialized;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Search
{
    /// <summary>
    /// The results grid: its columns follow the model's Fields (icon columns through the cell
    /// templates they name, the others bound to their BindingPath and sorted by SortPath); the
    /// context menu asks for the actions of the selection as it opens.
    /// </summary>
    public partial class ResultsView : UserControl
    {
        public ResultsView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) => _Attach(e.OldValue as ResultsViewModel, e.NewValue as ResultsViewModel);
            uxResults.ContextMenuOpening += (s, e) => (DataContext as ResultsViewModel)?.FetchActionsCommand.Execute(null);
        }

        private void _Attach(ResultsViewModel old, ResultsViewModel model)
        {
            if (old?.Fields != null) { old.Fields.CollectionChanged -= _FieldsChanged; }
            if (model == null) { return; }
            model.Fields.CollectionChanged += _FieldsChanged;
            _FieldsChanged(model.Fields, null);
        }

        private void _FieldsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FieldColumns.Build(uxResults, (FieldCollection)sender);
        }
    }
}
