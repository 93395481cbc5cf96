/*
 * Code-behind for a progress control that, when unloaded, unhooks its own handler and drops its
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  internal partial class WorkInProgressView : UserControl
  {
    public WorkInProgressView ()
    {
      InitializeComponent ();
    }

    private void OnWorkInProgressViewUnloaded (object sender, RoutedEventArgs e)
    {
      Unloaded -= OnWorkInProgressViewUnloaded;
      // Clearing Content detaches the hosted element from this control.
      Content = null;
    }
  }
}
