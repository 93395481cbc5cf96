namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The settings page view of WorkSetViewModel (the model stands in WorkSetViewModel.cs).
    /// </summary>
    internal partial class WorkSetView : System.Windows.Controls.UserControl
    {
        public WorkSetView()
        {
            InitializeComponent();
        }
    }
}
