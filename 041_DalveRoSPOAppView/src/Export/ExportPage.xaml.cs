using System.Windows.Controls;

namespace DalveRo.SPO.App.View.Export
{
  /// <summary>
  /// Interaction logic for ExportPage.xaml
  /// </summary>
  internal partial class ExportPage : UserControl
  {
    public ExportPage()
    {
      // Creates the folder, overwrite and button controls; their fields are null before this.
      this.InitializeComponent();
    }
  }
}
