/*
 * Plain data holder for one selector tile: its localized name, its bitmap, and the command that
 * runs when the tile is chosen.
 */
namespace DalveRo.SP.Module.ControlPanel.Selector.Model {
   using System.Windows.Input;
   using System.Windows.Media.Imaging;

   internal sealed class SelectorItem : ISelectorItem {
      public
      string Name {
         get;
         set;
      }

      public
      BitmapImage Image {
         get; set;
      }

      public
      ICommand Command {
         get;set;
      }
   }
}
