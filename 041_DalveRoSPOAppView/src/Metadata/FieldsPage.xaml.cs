namespace DalveRo.SPO.App.View.Metadata
{
    /// <summary>
    /// The view of FieldsPageModel.
    /// </summary>
    internal partial class FieldsPage : System.Windows.Controls.UserControl
    {
        public FieldsPage()
        {
            InitializeComponent();
        }
    }
}
