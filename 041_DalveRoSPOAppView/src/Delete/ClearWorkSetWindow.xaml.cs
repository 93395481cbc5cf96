namespace DalveRo.SPO.App.View.Delete
{
  /// <summary>
  /// Interaction logic for ClearWorkSetWindow.xaml
  /// </summary>
  internal sealed partial class ClearWorkSetWindow
  {
    public ClearWorkSetWindow()
    {
      // The named host uxContent exists only after this call, so set content afterwards.
      this.InitializeComponent();
    }
  }
}
