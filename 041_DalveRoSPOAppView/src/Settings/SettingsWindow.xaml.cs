namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The dialog Launcher opens for SettingsWindowModel; it shows the model's current page.
    /// </summary>
    internal partial class SettingsWindow : Kit.Wpf.Controls.MDialog
    {
        public SettingsWindow()
        {
            InitializeComponent();
        }
    }
}
