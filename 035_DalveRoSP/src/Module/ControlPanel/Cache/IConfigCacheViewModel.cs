/*
 * Cache page of the control panel. It switches between edit, view and meta cache sub-views through
 * CacheViewMode and shares one inline view manager. It offers search with a write-only search
 * text, show-all and trigger commands, plus edit, view, settings, delete, copy, trash and home
 * commands.
 */
using System.Windows.Input;
using DalveRo.SP.Module.ControlPanel.Base;
using DalveRo.SP.Module.ControlPanel.Cache.EditCache;
using DalveRo.SP.Module.ControlPanel.Cache.InlineView;
using DalveRo.SP.Module.ControlPanel.Cache.MetaCache;
using DalveRo.SP.Module.ControlPanel.Cache.ViewCache;
using DalveRo.SP.Module.ControlPanel.Common;

namespace DalveRo.SP.Module.ControlPanel.Cache {

  internal interface IConfigCacheViewModel : IConfigViewModel {
    IInlineViewManager ViewManager { get; }

    CacheViewMode CacheViewMode { get; set; }

    bool SearchActivated { get; set; }

    string SearchText { set; }

    IEditCacheViewModel EditCache { get; }

    IViewCacheViewModel ViewCache { get; }

    IMetaCacheViewModel MetaCache { get; }

    ICommand ShowAllCommand { get; }

    ICommand TriggerSearchCommand { get; }

    ICommand EditCommand { get; }

    ICommand ViewCommand { get; }

    ICommand SettingsCommand { get; }

    ICommand DeleteCommand { get; }

    ICommand CopyCommand { get; }

    ICommand TrashCommand { get; }

    ICommand GoHomeCommand { get; }
  }

}
