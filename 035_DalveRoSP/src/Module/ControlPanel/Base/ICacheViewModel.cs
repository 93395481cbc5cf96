/*
 * Base for control-panel cache lists: a cache name, items, a write-only selection, and a command
 * list whose states are updated for a target. It also offers delete, purge, open-folder and
 * shutdown operations.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.ControlPanel.Base {

  internal interface ICacheViewModel {
    string CacheName { get; }

    ISpCacheItemData SelectedItem { set; }

    IEnumerable<ISpCacheItemData> Items { get; }

    IEnumerable<ICommandViewModel> CommandCollection { get; }

    ICommand SelectionChangedCommand { get; }

    void UpdateCommandStates(object target);

    void DeleteCacheItems();

    void PurgeCache();

    void OpenCacheFolder();

    void ShutDown();
  }

}
