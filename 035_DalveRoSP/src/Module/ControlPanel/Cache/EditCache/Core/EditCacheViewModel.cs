/*
 * Supplies the edit-mode cache list. Items come from the cache provider for OpenMode.Edit, sorted
 * by name, and the current selection is kept in fSelectedItems. Delete, purge and open-folder pass
 * that same mode to the provider, and command states are refreshed from the selection.
 * ConfigCacheViewModel calls these members while EditCache is its active model.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Module.ControlPanel.Base;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Module.ControlPanel.Cache.Command;
using System.Windows.Input;
using DalveRo.SP.Common.Service;
using DalveRo.Wpf.Library.Command;
using DalveRo.SP.Data;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Model;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Base;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Event;

namespace DalveRo.SP.Module.ControlPanel.Cache.EditCache.Core
{
  internal class EditCacheViewModel : ViewModelBase, IEditCacheViewModel
  {
    private readonly IEditCacheCommandFactory fCommandFactory;
    private readonly ISpCacheProvider fCacheProvider;

    /// <summary>
    /// The selection used by delete and by the command refresh; it is fed by the single
    /// SelectedItem and by the multi-select SelectionChangedCommand.
    /// </summary>
    private readonly List<ISpCacheItemData> fSelectedItems = new List<ISpCacheItemData>();
    private ISpCacheItemData fSelectedItem;
    public EditCacheViewModel(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider, IEditCacheCommandFactory commandFactory, ISpCacheProvider cacheProvider)
    : base (xspProvider, prismProvider)
    {
      fCommandFactory = commandFactory;
      fCacheProvider = cacheProvider;
      _InitializeCommands();
    }
    public string CacheName { get { return L10NService[NlsKey.EditCacheName]; } }
    public ISpCacheItemData SelectedItem
    {
      get { return fSelectedItem; }
      set { if (SetValue(ref fSelectedItem, value, () => SelectedItem)) { _SelectionChanged(fSelectedItem); } }
    }
    /// <summary>
    /// Queried again on every read, so each display refresh reads the provider anew.
    /// </summary>
    public IEnumerable<ISpCacheItemData> Items { get { return fCacheProvider.QueryCacheItemsData(OpenMode.Edit).OrderBy(x => x.Name); } }
    public IEnumerable<ICommandViewModel> CommandCollection { get { return fCommandFactory.CommandCollection; } }
    public ICommand SelectionChangedCommand { get; private set; }
    public void UpdateCommandStates(object target)
    {
      // Command states depend only on the current selection list.
      fCommandFactory.RefreshCommandStates(fSelectedItems);
    }
    public void DeleteCacheItems()
    {
      // Items are removed by CacheId; an empty selection passes an empty sequence.
      fCacheProvider.RemoveItems(fSelectedItems.Select(item => item.CacheId), OpenMode.Edit);
    }
    public void PurgeCache()
    {
      fCacheProvider.RemoveAll(OpenMode.Edit);
    }
    public void OpenCacheFolder()
    {
      fCacheProvider.QueryCacheFolderPath(OpenMode.Edit).OpenFolder();
    }
    private void _SelectionChanged(ISpCacheItemData item)
    {
      // A null selection leaves the list as it was.
      if (item != null) { fSelectedItems.Replace(item); }
    }
    private void _SelectionChanged(object items)
    {
      // Cast throws InvalidCastException if any selected element is not an ISpCacheItemData.
      var selectedItems = ((IList)items).Cast<ISpCacheItemData>().ToArray();
      fSelectedItems.ReplaceRange(selectedItems);
    }
    private void _InitializeCommands()
    {
      // The method group binds to the object overload, because Action<object> cannot take the
      // ISpCacheItemData one.
      SelectionChangedCommand = new DelegateCommand<object>(_SelectionChanged);
    }
  }
}
