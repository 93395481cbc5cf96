using System.Windows;

namespace DalveRo.SPO.App.View.Organize
{
  internal partial class CopyPage
  {
    public CopyPage()
    {
      InitializeComponent();
      Loaded += _Loaded; // Set the focus on the name text box. 
    }

    void _Loaded(object sender, RoutedEventArgs e)
    {
      // Handled once, since Loaded can fire again; the name box is hidden when several items are
      // chosen.
      Loaded -= _Loaded;
      if (txtName.IsVisible)
      {
        txtName.SelectAll();
        txtName.Focus();
      }
    }
  }
}
