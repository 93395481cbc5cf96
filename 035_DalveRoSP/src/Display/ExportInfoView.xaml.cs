/*
 * Code-behind for the export info view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  /// <summary>Interaction logic for ExportInfoView.xaml</summary>
  internal partial class ExportInfoView : UserControl
  {
    public ExportInfoView ()
    {
      InitializeComponent ();
    }
  }
}
