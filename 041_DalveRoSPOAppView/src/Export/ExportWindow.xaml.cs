namespace DalveRo.SPO.App.View.Export
{
  /// <summary>
  /// Interaction logic for ExportWindow.xaml
  /// </summary>
  internal partial class ExportWindow
  {
    /// <summary>
    /// Its base class MDialog is declared only in the XAML, not here.
    /// </summary>
    public ExportWindow()
    {
      this.InitializeComponent();
    }
  }
}
