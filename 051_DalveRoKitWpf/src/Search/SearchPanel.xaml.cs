using System.Windows.Controls;

namespace DalveRo.Kit.Wpf.Search
{
    /// <summary>
    /// Find and replace bar; its DataContext is a SearchViewModel.
    /// </summary>
    public partial class SearchPanel : UserControl
    {
        public SearchPanel()
        {
            InitializeComponent();
        }
    }
}
