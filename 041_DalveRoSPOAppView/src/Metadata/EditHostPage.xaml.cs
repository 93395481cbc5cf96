namespace DalveRo.SPO.App.View.Metadata
{
    /// <summary>
    /// The view of EditHostPageModel.
    /// </summary>
    internal partial class EditHostPage : System.Windows.Controls.UserControl
    {
        public EditHostPage()
        {
            InitializeComponent();
        }
    }
}
