namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The view of SettingsPageModel.
    /// </summary>
    internal partial class SettingsPage : System.Windows.Controls.UserControl
    {
        public SettingsPage()
        {
            InitializeComponent();
        }
    }
}
