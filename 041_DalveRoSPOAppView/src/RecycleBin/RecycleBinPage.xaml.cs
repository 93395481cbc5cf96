namespace DalveRo.SPO.App.View.RecycleBin
{
    /// <summary>
    /// Interaction logic for RecycleBinPage.xaml
    /// </summary>
    internal partial class RecycleBinPage
    {
        public RecycleBinPage()
        {
            // The UserControl base comes from the XAML; this call assigns lblSite, uxItems and the
            // buttons.
            InitializeComponent();
        }

        /// <summary>
        /// The grid's multi-selection cannot be bound, so it is handed to the page model, whose
        /// restore and delete act on the selected items.
        /// </summary>
        private void uxItems_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (DataContext is RecycleBinPageModel model)
            {
                model.SelectedItems = uxItems.SelectedItems;
            }
        }
    }
}
