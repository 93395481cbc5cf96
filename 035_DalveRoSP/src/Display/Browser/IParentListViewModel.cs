/*
 * Parent list of the browser: root nodes, a settable selected container and a command raised when
 * the selection changes.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.Wpf.Library.ViewModel;

namespace DalveRo.SP.Display.Browser {

  internal interface IParentListViewModel {
    IEnumerable<IXNodeViewModel> RootCollection { get; }

    IXContainerViewModel SelectedContainer { get; set; }

    ICommand SelectionChangedCommand { get; }

    void ShutDown();
  }
}
