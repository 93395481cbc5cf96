/*
 * On unload, tears down its view-model once and clears the connect panel.
 */
using Autofac;
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit;

namespace DalveRo.DS.Resman.Shell
{
    /** StartPage
     *  Code-behind for the StartPage.
     * implicit instantiated
     */
    internal partial class StartPage : UserControl
    {
// constructor/destructor
        public StartPage(StartPageModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
        private void uxStartPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler first makes the teardown run at most once, even if the control
            // is loaded and unloaded again.
            this.Unloaded -= uxStartPage_Unloaded;
            // The as-cast skips Purge when DataContext is null or not IPurgeable.
            IPurgeable purgeable = this.DataContext as IPurgeable;
            if (purgeable != null)
            {
                purgeable.Purge();
            }
            this.DataContext = null;
            pnlConnect.Children.Clear();
        }
    }
}
