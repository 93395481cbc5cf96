namespace DalveRo.SPO.App.View.Fetch
{
  /// <summary>
  /// Interaction logic for FetchWindow.xaml
  /// </summary>
  internal partial class FetchWindow
  {

    public FetchWindow()
    {
      // Builds the XAML tree; uxContent stays null until this call returns.
      this.InitializeComponent();

    }
  }
}
