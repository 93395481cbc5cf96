/*
 * Code-behind for a dialog deriving from MDialog, loading its XAML-declared content when
 * constructed.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.Create
{
    /// <summary>
    /// Interaction logic for CreateFolderWindow.xaml
    /// </summary>
    internal partial class CreateFolderWindow : MDialog
    {
        public CreateFolderWindow()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
