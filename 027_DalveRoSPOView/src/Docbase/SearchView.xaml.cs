/*
 * Code-behind for the search box: the clear button empties txtSearch.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SPO.View.Docbase
{
	internal partial class SearchView : UserControl
  {
		public SearchView()
		{
			this.InitializeComponent();
		}

		private void btnClearSearch_Click(object sender, RoutedEventArgs e)
		{
			this.txtSearch.Clear();
		}
	}
}
