/*
 * Window code-behind; everything it shows is declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;

namespace DalveRo.SPO.App.View.MyFiles
{
    /// <summary>
    /// Interaction logic for MyFilesWindow.xaml
    /// </summary>
    internal partial class MyFilesWindow
    {
        public MyFilesWindow()
        {
            // Named elements from the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
