/*
 * WPF user control code-behind whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Search
{
    partial class QueryInfoView : UserControl
    {
        public QueryInfoView()
        {
            InitializeComponent();
        }
    }
}
