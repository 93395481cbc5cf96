/*
 * Hosts the check-in page model as its DataContext; ViewModel reads it back and gives null if the
 * DataContext is not a CheckinPageModel.
 */
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Checkin
{
    /// <summary>
    /// Interaction logic for CheckinPage.xaml
    /// </summary>
    internal partial class CheckinPage : UserControl, IView<CheckinPageModel>
    {
        public CheckinPage(CheckinPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        public CheckinPageModel ViewModel => DataContext as CheckinPageModel;
    }
}
