namespace DalveRo.SPO.App.View.Delete
{
  /// <summary>
  /// Interaction logic for DeleteWindow.xaml
  /// </summary>
  internal partial class DeleteWindow
  {
    public DeleteWindow()
    {
      // Must run before the window is shown or uxContent is touched.
      this.InitializeComponent();
    }
  }
}
