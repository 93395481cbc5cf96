/*
 * Command factory owning an observable cache command list whose states are refreshed against a
 * given set of cache items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.SP.Common.Model;
using DalveRo.Wpf.Library.Command;

namespace DalveRo.SP.Module.ControlPanel.Cache.Command {
  internal interface ICacheCommandFactory : ICommandFactory {
    ObservableCollection<ICommandViewModel> CommandCollection { get; }

    void RefreshCommandStates(IEnumerable<ISpCacheItemData> items);
  }
}
