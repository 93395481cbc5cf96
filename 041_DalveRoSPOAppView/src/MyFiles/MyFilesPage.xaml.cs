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

        /// <summary>
        /// The grid's multi-selection cannot be bound, so it is handed to the page model, whose
        /// check-in, revert and delete act on the selected files.
        /// </summary>
        private void uxItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext is MyFilesPageModel model)
            {
                model.SelectedItems = uxItems.SelectedItems;
            }
        }
    }
}
