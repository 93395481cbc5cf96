using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Rename
{
    /// <summary>
    /// Interaction logic for RenameWindow.xaml
    /// </summary>
    internal partial class RenameWindow : Kit.Wpf.Controls.MDialog
    {
        public RenameWindow()
        {
            // Loads the XAML and assigns uxContent; that field stays null before this call.
            InitializeComponent();
        }
    }
}
