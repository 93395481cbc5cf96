/*
 * Code-behind for the file list page. It binds the page to its model and attaches three helpers to
 * the uxItems grid, then shuts them down when the control unloads. Each helper is built from
 * uxItems, which exists only after InitializeComponent has loaded the markup. For that reason, the
 * helpers are created after that call.
 */
using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Utility;

namespace DalveRo.DS.MyFiles
{
    using Common;
    using Common.Cms;

    /// <summary>
    /// Interaction logic for MyFilesPage.xaml
    /// </summary>
    partial class MyFilesPage : UserControl, IView<MyFilesPageModel>
    {
        public MyFilesPage(MyFilesPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            fDataGridRowVisibilityHandler = new DataGridRowVisibilityHandler(uxItems);
            fDataGridFocusHandler = new DataGridFocusHandler(uxItems);
            fTabKeyHandler = new TabKeyHandler(uxItems);
            Unloaded += MyFilesPage_Unloaded;
            IsVisibleChanged += MyFilesPage_IsVisibleChanged;
        }

        #region private
        private DataGridRowVisibilityHandler fDataGridRowVisibilityHandler;
        private DataGridFocusHandler fDataGridFocusHandler;
        private TabKeyHandler fTabKeyHandler;

        private void MyFilesPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself first, so a later Unloaded event does not run this
            // teardown again.
            Unloaded -= MyFilesPage_Unloaded;
            // Each helper is shut down and its field cleared, so the null checks keep ShutDown
            // from running twice on one helper.
            if (fDataGridRowVisibilityHandler != null) { fDataGridRowVisibilityHandler.ShutDown(); fDataGridRowVisibilityHandler = null; }
            if (fDataGridFocusHandler != null) { fDataGridFocusHandler.ShutDown(); fDataGridFocusHandler = null; }
            if (fTabKeyHandler != null) { fTabKeyHandler.ShutDown(); fTabKeyHandler = null; }
            IsVisibleChanged -= MyFilesPage_IsVisibleChanged;
        }

        private void MyFilesPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region IView
        /// <summary>
        /// Reads the model back from DataContext. If DataContext is replaced by an object of
        /// another type, this returns null.
        /// </summary>
        public MyFilesPageModel ViewModel
        {
            get { return DataContext as MyFilesPageModel; }
        }
        #endregion
    }
}
