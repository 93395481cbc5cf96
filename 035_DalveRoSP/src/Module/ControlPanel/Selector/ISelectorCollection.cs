/*
 * A collection of selector items, each a name and an image bound to a command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DalveRo.SP.Module.ControlPanel.Selector {

  internal interface ISelectorCollection {
    IEnumerable<ISelectorItem> Items { get; }
  }

  public interface ISelectorItem {

    string Name { get; }

    BitmapImage Image { get; }

    ICommand Command { get; }
  }
}
