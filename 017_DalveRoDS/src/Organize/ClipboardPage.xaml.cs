/*
 * Hosts the clipboard page view model as its data context and moves keyboard focus to the close
 * button whenever the page becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal partial class ClipboardPage : UserControl, IView<ClipboardPageModel>
    {
        public ClipboardPage(ClipboardPageModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            Unloaded += ClipboardPage_Unloaded;
            IsVisibleChanged += ClipboardPage_IsVisibleChanged;
        }

        public ClipboardPageModel ViewModel { get { return DataContext as ClipboardPageModel; } }

        private void ClipboardPage_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are detached on unload, so the control stops reacting to visibility
            // changes once it has left the tree.
            Unloaded -= ClipboardPage_Unloaded;
            IsVisibleChanged -= ClipboardPage_IsVisibleChanged;
        }

        private void ClipboardPage_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible) btnClose.BeginFocus();
        }
    }
}
