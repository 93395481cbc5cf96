namespace DalveRo.SPO.App.View.Scheme
{
    /// <summary>
    /// The view of ListSchemesPageModel.
    /// </summary>
    internal partial class ListSchemesPage : System.Windows.Controls.UserControl
    {
        public ListSchemesPage()
        {
            InitializeComponent();
        }
    }
}
