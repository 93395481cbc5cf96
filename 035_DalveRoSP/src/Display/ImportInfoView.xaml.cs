/*
 * Code-behind for the import info view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  /// <summary>Interaction logic for ImportInfoView.xaml</summary>
  internal partial class ImportInfoView : UserControl
  {
    public ImportInfoView ()
    {
      InitializeComponent ();
    }
  }
}
