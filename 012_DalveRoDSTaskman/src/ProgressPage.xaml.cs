/*
 * WPF view whose DataContext is the ProgressPageModel given to the constructor; ViewModel reads
 * that model back.
 */
using System.Windows;
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman
{
    partial class ProgressPage : UserControl, IView<ProgressPageModel>
    {
        public ProgressPage(ProgressPageModel vm)
        {
            InitializeComponent();

            DataContext = vm;
        }

        public ProgressPageModel ViewModel => DataContext as ProgressPageModel;
    }
}
