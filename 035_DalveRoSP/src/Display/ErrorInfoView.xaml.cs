/*
 * Code-behind for an error list view that clears the grid selection when a click lands outside any
 * DataGrid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalveRo.Wpf.Library.Extension;

namespace DalveRo.SP.Display
{
  internal partial class ErrorInfoView : UserControl
  {
    public ErrorInfoView ()
    {
      InitializeComponent ();
    }

    private void OnViewLoaded (object sender, RoutedEventArgs e)
    {
    }

    private void OnViewMouseLeftButtonDown (object sender, MouseButtonEventArgs e)
    {
      var source = e.Source as DependencyObject;
      // A click inside a DataGrid keeps its selection; anywhere else, both the single and the
      // multiple selection are reset.
      if (source.FindVisualAncestor<DataGrid> () == null)
      {
        uxErrorInfo.SelectedItem = null;
        uxErrorInfo.SelectedItems.Clear ();
      }
    }
  }
}
