namespace DalveRo.SPO.App.View.Publish
{
    /// <summary>
    /// The dialog Launcher opens for PublishWindowModel; it shows the model's current page.
    /// </summary>
    internal partial class PublishWindow : Kit.Wpf.Controls.MDialog
    {
        public PublishWindow()
        {
            InitializeComponent();
        }
    }
}
