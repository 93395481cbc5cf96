/*
 * Code-behind for a confirmation control that picks its initial keyboard focus on load.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  internal partial class ConfirmationView : UserControl
  {
    public ConfirmationView ()
    {
      InitializeComponent ();
    }

    private void OnViewLoaded (object sender, RoutedEventArgs e)
    {
      // Accept may be hidden, and then cancel gets focus instead.
      if (uxAccept.IsVisible)
      {
        uxAccept.Focus ();
      }
      else
      {
        uxCancel.Focus ();
      }
    }
  }
}
