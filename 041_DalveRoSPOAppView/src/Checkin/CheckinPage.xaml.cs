namespace DalveRo.SPO.App.View.Checkin
{
    /// <summary>
    /// The view of CheckinPageModel.
    /// </summary>
    internal partial class CheckinPage : System.Windows.Controls.UserControl
    {
        public CheckinPage()
        {
            InitializeComponent();
        }
    }
}
