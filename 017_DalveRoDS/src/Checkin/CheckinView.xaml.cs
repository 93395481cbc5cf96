/*
 * Dialog window for check-in. It takes its view model as DataContext, applies XWindowStyle, and
 * returns ViewModel by casting DataContext.
 */
using System.Windows;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common;

namespace DalveRo.DS.Checkin
{
    internal partial class CheckinView : XDialog, IView<CheckinViewModel>
    {
        public CheckinView(CheckinViewModel vm)
        {
            InitializeComponent();

            DataContext = vm;
            Style = FindResource("XWindowStyle") as Style;
            SubscribeCore();
        }

        public CheckinViewModel ViewModel
        {
            get { return DataContext as CheckinViewModel; }
        }
    }
}
