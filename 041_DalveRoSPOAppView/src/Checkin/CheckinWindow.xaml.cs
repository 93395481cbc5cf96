namespace DalveRo.SPO.App.View.Checkin
{
    /// <summary>
    /// The dialog Launcher opens for CheckinWindowModel; it shows the model's current page.
    /// </summary>
    internal partial class CheckinWindow : Kit.Wpf.Controls.MDialog
    {
        public CheckinWindow()
        {
            InitializeComponent();
        }
    }
}
