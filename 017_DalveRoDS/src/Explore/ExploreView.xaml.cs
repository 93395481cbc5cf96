/*
 * Shows the explore dialog: the constructor binds the given model as DataContext, applies the
 * window style resource, then calls SubscribeCore.
 */
using System.Windows;
using DalveRo.DS.Common;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    internal partial class ExploreView : XDialog, IView<ExploreViewModel>
    {
        public ExploreView(ExploreViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            Style = FindResource("XWindowStyle") as Style;
            SubscribeCore();
        }

        public ExploreViewModel ViewModel => DataContext as ExploreViewModel;
    }
}
