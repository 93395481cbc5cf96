using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Connect
{
    /// <summary>
    /// Represents the view that configures the connection to a
    /// Garredex repository.
    /// </summary>
    internal partial class ConnectPage : UserControl, IView<ConnectPageModel>
    {
        /// <summary>
        /// Create an instance of ConectDocbasePage.
        /// </summary>
        /// <param name="vm">View model</param>
        public ConnectPage(ConnectPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            IsVisibleChanged += ConnectPage_IsVisibleChanged;
        }

        /// <summary>
        /// Gets the data model of the view.
        /// </summary>
        public ConnectPageModel ViewModel
        {
            get { return DataContext as ConnectPageModel; }
        }

        /// <summary>
        /// Event handler that sets the focus to the address textbox
        /// when the page is shown.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event data</param>
        private void ConnectPage_IsVisibleChanged(
            object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler fires on both show and hide; focus is taken only when the page becomes
            // visible.
            if (this.IsVisible)
                txtLocation.BeginFocus();
        }
    }
}
