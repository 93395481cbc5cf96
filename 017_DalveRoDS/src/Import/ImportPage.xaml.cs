/*
 * Import page control: it binds the given ImportPageModel as its DataContext and returns it as
 * ViewModel; it holds no logic of its own.
 */
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Import
{
    /// <summary>
    /// Interaction logic for ImportPage.xaml
    /// </summary>
    internal partial class ImportPage : UserControl, IView<ImportPageModel>
    {
        public ImportPage(ImportPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        public ImportPageModel ViewModel => DataContext as ImportPageModel;
    }
}
