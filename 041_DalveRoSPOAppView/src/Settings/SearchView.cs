namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The settings page view of SearchViewModel (the model stands in SearchView.xaml.cs).
    /// </summary>
    internal partial class SearchView : System.Windows.Controls.UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }
    }
}
