/*
 * Code-behind for the alert board view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  /// <summary>Interaction logic for AlertBoardView.xaml</summary>
  internal partial class AlertBoardView : UserControl
  {
    public AlertBoardView ()
    {
      InitializeComponent ();
    }
  }
}
