/*
 * Code-behind of the properties view, which only loads its XAML.
 */
using System.Windows.Controls;

namespace DalveRo.SP.Display
{
  /// <summary>Interaction logic for MetaDataView.xaml</summary>
  internal partial class MetaDataView : UserControl
  {
    public MetaDataView ()
    {
      InitializeComponent ();
    }
  }
}
