/*
 * Shows a BrowserPageModel, which the constructor sets as DataContext, and empties the search box
 * when the clear button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Select
{
	internal partial class BrowserPage : UserControl, IView<BrowserPageModel>
	{
		public BrowserPage(BrowserPageModel vm)
		{
			InitializeComponent();
			DataContext = vm;
		}

		public BrowserPageModel ViewModel => DataContext as BrowserPageModel;

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Detaches this handler and the clear-search click handler once the control is
			// unloaded.
			Unloaded -= UserControl_Unloaded;
			btnClearSearch.Click -= btnClearSearch_Click;
		}

		private void btnClearSearch_Click(object sender, RoutedEventArgs e)
		{
			txtSearch.Clear();
		}
	}
}
