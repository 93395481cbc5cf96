namespace DalveRo.SPO.App.View.Import
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ImportWindow.xaml
    /// </summary>
    internal partial class ImportWindow
    {
        /// <summary>
        /// The dialog's body is the empty uxContent host, so whatever fills it decides what the
        /// window shows.
        /// </summary>
        public ImportWindow()
        {
            this.InitializeComponent();
        }
    }
}
