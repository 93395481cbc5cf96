/*
 * Code-behind for the recycle-bin view: when the list view's selection changes, it raises a change
 * notice on the selected-items collection and hands that collection to the page model.
 */
namespace DalveRo.SPO.App.View.RecycleBin
{
   using System.Windows.Controls;
   using DalveRo.Kit.Wpf.Extensions;
   using DalveRo.Kit.Wpf.Mvvm;

   /// <summary>
   /// Interaction logic for RecycleBin.xaml
   /// </summary>
   internal sealed partial class RecycleBin : UserControl
   {
      public RecycleBin()
      {
         InitializeComponent();
      }

      private void _OnSelectionChanged(object sender, SelectionChangedEventArgs args)
      {
         var model = DataContext as RecycleBinPageModel;
         // Events that arrive before the control is loaded, or while the DataContext is not a
         // RecycleBinPageModel, are dropped.
         if (!IsLoaded || model == null)
         {
            return;
         }

         var listView = sender as ListView;
         if (listView == null)
         {
            return;
         }

         var items = listView.SelectedItems;
         if (items == null)
         {
            return;
         }

         items.InvokePropertyChanged();
         // The model copies these entries into its own list rather than keeping this collection.
         model.SelectedItems = items;
      }
   }
}
