namespace DalveRo.SPO.App.View.Connect
{
    /// <summary>
    /// The dialog Launcher opens for ConnectWindowModel; it shows the model's current page.
    /// </summary>
    internal partial class ConnectWindow : Kit.Wpf.Controls.MDialog
    {
        public ConnectWindow()
        {
            InitializeComponent();
        }
    }
}
