/*
 * Dialog window for an OrganizeViewModel. It takes the view model as its data context, applies the
 * XWindowStyle resource and calls SubscribeCore from the base dialog.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Organize
{
    internal partial class OrganizeView : XDialog, IView<OrganizeViewModel>
    {
        public OrganizeView(OrganizeViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;

            Style = FindResource("XWindowStyle") as Style;

            SubscribeCore();
        }

        public OrganizeViewModel ViewModel { get { return DataContext as OrganizeViewModel; } }
    }
}
