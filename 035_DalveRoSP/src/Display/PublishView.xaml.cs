/*
 * Code-behind for a publish control that puts keyboard focus on the comment box once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  internal partial class PublishView : UserControl
  {
    public PublishView ()
    {
      InitializeComponent ();
    }

    private void OnViewLoaded (object sender, RoutedEventArgs e)
    {
      uxComment.Focus ();
    }
  }
}
