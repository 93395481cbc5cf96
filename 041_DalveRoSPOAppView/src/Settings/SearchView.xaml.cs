namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The settings page view of SearchViewModel (the model stands in SearchViewModel.cs).
    /// </summary>
    internal partial class SearchView : System.Windows.Controls.UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
