namespace DalveRo.SPO.App.View.RecycleBin
{
    /// <summary>
    /// Interaction logic for RecycleBinPage.xaml
    /// </summary>
    internal partial class RecycleBinPage
    {
        public RecycleBinPage()
        {
            // The UserControl base comes from the XAML; this call assigns lblSite, uxItems and the
            // buttons.
            InitializeComponent();
        }
    }
}
