using System.Windows.Controls;
using DalveRo.SPO.View.Domain;
using DalveRo.SPO.View.ViewModel;

namespace DalveRo.SPO.App.View.Search
{
    partial class QueryInfoView : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, or txtSources and btnSelect are still null.
        /// </summary>
        public QueryInfoView()
        {
            InitializeComponent();
        }
    }
}
