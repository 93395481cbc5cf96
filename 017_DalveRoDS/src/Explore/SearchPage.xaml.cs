/*
 * Search page control of the explore dialog: it binds the given SearchPageModel as its DataContext
 * and returns it as ViewModel.
 */
using System.Windows.Controls;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Explore
{
    internal partial class SearchPage : UserControl, IView<SearchPageModel>
    {
        public SearchPage(SearchPageModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        public SearchPageModel ViewModel => DataContext as SearchPageModel;
    }
}
