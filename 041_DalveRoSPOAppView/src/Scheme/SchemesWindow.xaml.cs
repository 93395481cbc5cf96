namespace DalveRo.SPO.App.View.Scheme
{
    /// <summary>
    /// The dialog Launcher opens for SchemesWindowModel; it shows the model's current page.
    /// </summary>
    internal partial class SchemesWindow : Kit.Wpf.Controls.MDialog
    {
        public SchemesWindow()
        {
            InitializeComponent();
        }
    }
}
