/*
 * Binds the copy options view model as the data context and gives focus to the proceed button each
 * time the page becomes visible. The unload handler removes both handlers again, so the control no
 * longer reacts to visibility changes once it has left the tree.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Extensions;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal partial class CopyPage : UserControl, IView<CopyPageModel>
    {
        public CopyPage(CopyPageModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            Unloaded += CopyPageModel_Unloaded;
            IsVisibleChanged += CopyPageModel_IsVisibleChanged;
        }

        public CopyPageModel ViewModel { get { return DataContext as CopyPageModel; } }

        private void CopyPageModel_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= CopyPageModel_Unloaded;
            IsVisibleChanged -= CopyPageModel_IsVisibleChanged;
        }

        private void CopyPageModel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible) btnProceed.BeginFocus();
        }
    }
}
