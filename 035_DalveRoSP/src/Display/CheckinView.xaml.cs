/*
 * Code-behind for a check-in control that puts keyboard focus on the comment box once loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  internal partial class CheckinView : UserControl
  {
    public CheckinView ()
    {
      InitializeComponent ();
    }

    private void OnViewLoaded (object sender, RoutedEventArgs e)
    {
      uxComment.Focus ();
    }
  }
}
