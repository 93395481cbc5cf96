using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Controls;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.App.View.MyFiles
{
    /// <summary>
    /// Interaction logic for MyFilesPage.xaml
    /// </summary>
    internal partial class MyFilesPage
    {
        /// <summary>
        /// Page layout is a site label, item grid and a right-aligned row of four action buttons.
        /// </summary>
        public MyFilesPage()
        {
            // Must run before touching lblSite, uxItems or the buttons; they stay null until the
            // markup loads.
            InitializeComponent();
        }
    }
}
