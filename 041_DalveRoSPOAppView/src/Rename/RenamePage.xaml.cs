/*
 * Code-behind that, on the first load only, selects the whole name box and focuses it, so typing
 * replaces the name.
 */
namespace DalveRo.SPO.App.View.Rename
{
   using System.Windows;
   using System.Windows.Controls;

   internal sealed partial class RenamePage : UserControl
   {
      public RenamePage()
      {
         InitializeComponent();
         Loaded += _Loaded;
      }

      private void _Loaded(object sender, RoutedEventArgs e)
      {
         // Unsubscribing keeps this from running again if the control is loaded a second time.
         Loaded -= _Loaded;
         txtName.SelectAll();
         txtName.Focus();
      }
   }
}
