using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.RecycleBin
{
    /// <summary>
    /// Interaction logic for RecycleBinWindow.xaml
    /// </summary>
    internal partial class RecycleBinWindow : MDialog
    {
        public RecycleBinWindow()
        {
            // Loads the XAML and assigns uxContent; the code-behind base must stay MDialog,
            // matching the XAML root.
            InitializeComponent();
        }
    }
}
