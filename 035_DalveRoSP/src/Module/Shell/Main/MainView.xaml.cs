/*
 * Main shell view whose navigation and anchor host views are injected by Unity under named
 * registrations. The two views are placed into their content hosts the first time the control
 * loads.
 */
namespace DalveRo.SP.Module.Shell.Main
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Unity;

    #endregion

    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    internal partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }

        [Dependency("ShellNavigationView")]
        public object NavigationView { private get; set; }

        [Dependency("ShellAnchorHostView")]
        public object AnchorHostView { private get; set; }

        #region Shell Handlers

        private void _OnMainViewLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so later Loaded events don't assign the hosts again.
            Loaded -= _OnMainViewLoaded;
            uxNavigationViewHost.Content = NavigationView;
            uxAnchorHostViewHost.Content = AnchorHostView;
        }

        #endregion
    }
}
