/*
 * Dialog window for My Files. It binds to its view model, applies the XWindowStyle resource and
 * calls SubscribeCore. ViewModel reads the model back from DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.MyFiles
{
    /// <summary>
    /// Interaction logic for MyFilesView.xaml
    /// </summary>
    partial class MyFilesView : Common.XDialog, IView<MyFilesViewModel>
    {
        public MyFilesView(MyFilesViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
            Style = FindResource(@"XWindowStyle") as Style;

            SubscribeCore();
        }

        #region IView
        public MyFilesViewModel ViewModel
        {
            get { return DataContext as MyFilesViewModel; }
        }
        #endregion
    }
}
