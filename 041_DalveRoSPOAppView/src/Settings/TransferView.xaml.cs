namespace DalveRo.SPO.App.View.Settings
{
    /// <summary>
    /// The settings page view of TransferViewModel (the model stands in TransferViewModel.cs).
    /// </summary>
    internal partial class TransferView : System.Windows.Controls.UserControl
    {
        public TransferView()
        {
            InitializeComponent();
        }
    }
}
