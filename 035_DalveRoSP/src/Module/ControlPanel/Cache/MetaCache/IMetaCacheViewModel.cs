/*
 * Meta cache editor: selected and new web URLs with delete and add commands, plus shutdown.
 */
using System.Windows.Input;

namespace DalveRo.SP.Module.ControlPanel.Cache.MetaCache {

  internal interface IMetaCacheViewModel {
    string SelectedWebUrl { get; set; }

    string NewWebUrl { get; set; }

    ICommand DeleteCommand { get; }

    ICommand AddCommand { get; }

    void ShutDown();
  }

}
