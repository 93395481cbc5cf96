/*
 * Code-behind for a page view that binds the given BrowserPageModel as its DataContext and hands
 * it back through ViewModel.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    internal partial class BrowserPage : UserControl, IView<BrowserPageModel>
    {
        public BrowserPage(BrowserPageModel vm)
        {
            InitializeComponent();

            this.DataContext = vm;
        }

        public BrowserPageModel ViewModel => this.DataContext as BrowserPageModel;

        #region helpers
        void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes this handler from Unloaded, so a later unload no longer runs it.
            this.Unloaded -= UserControl_Unloaded;
        }
        #endregion
    }
}
