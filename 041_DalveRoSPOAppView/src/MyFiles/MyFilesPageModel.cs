/*
 * Backs a page that lists cached files. Initialize(items, cancel) builds sorted rows with format
 * icons, wraps them in a collection view and makes the first row both current and selected. The
 * view pushes multi-selection through SelectedItems, and each selection change re-announces the
 * Can* flags. Check-in, revert and delete publish request messages carrying the selected rows'
 * cache items on the pub/sub channel. Purge releases the channel and the cancel callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.MyFiles;

namespace DalveRo.SPO.App.View.MyFiles
{
  sealed class MyFilesPageModel : BindableBase, IPurgeable
  {
    #region Constructor(s)

    public MyFilesPageModel(IPubSub pubsub, IImages images, INls nls)
    {
      fPubsub = pubsub;
      fImages = images;
    }

    #endregion

    #region Public Members

    #region IPurgeable

    /// <summary>
    /// Cancel is dropped so the page stops holding the host's callback once purged.
    /// </summary>
    public void Purge() 
    {
      fPubsub?.Purge();
      Cancel = null;
      // Clear input references and deep data.
      this.Nullify();
    }

    #endregion

    public object Nls { get; set; }
    public string Title { get; private set; }
    public ICollectionView Items { get; private set; }

    #region Input Properties

    public MyFileItem SelectedItem
    {
      get { return fSelectedItem; }
      set
      {
        if (SetProperty(ref fSelectedItem, value))
        {
          OnPropertyChanged(nameof(SelectedItem));
          _UpdateState();
        }
      }
    }
    /// <summary>
    /// The setter clears the live list and refills it from value, so a null value leaves nothing
    /// selected. Elements that are not MyFileItem throw on the cast. Code that adds to the returned
    /// list directly skips _UpdateState.
    /// </summary>
    public IList SelectedItems
    {
      get { return fSelectedItems; }
      set
      {
        if (fSelectedItems == null) return;
        fSelectedItems.Clear();
        if (value != null)
          fSelectedItems.ReplaceRange(value.Cast<MyFileItem>());
        _UpdateState();
      }
    }
    public Action Cancel { get; private set; }

    #endregion

    #region UI Backend

    /// <summary>
    /// All three flags share one rule: at least one row must be in fSelectedItems.
    /// </summary>
    public bool CanCheckin => !fSelectedItems.IsEmpty();
    public bool CanRevert => CanCheckin;
    public bool CanDelete => CanCheckin;

    #endregion

    #region Command Properties

    /// <summary>
    /// Each read builds a new DelegateCommand with no can-execute predicate, so the Can* properties
    /// are the only enablement state exposed.
    /// </summary>
    public ICommand SelectAllCommand => new DelegateCommand(_SelectAll);

    public ICommand CheckinCommand => new DelegateCommand(_Checkin);

    public ICommand RevertCommand => new DelegateCommand(_Revert);

    public ICommand DeleteCommand => new DelegateCommand(_Delete);

    /// <summary>
    /// Cancel is read when the command runs, so the callback stored by the latest Initialize is
    /// used.
    /// </summary>
    public ICommand CloseCommand => new DelegateCommand(()=> Cancel());

    #endregion

    public void Initialize(IEnumerable<ICacheItem> items, Action cancel)
    {
      Cancel = cancel;

      // OrderBy uses MyFileItem.CompareTo, giving name-then-folder order.
      var newitems = items.Select(item => new MyFileItem(item, _Icon(item))).OrderBy(item => item).ToArray();
      fItems.ReplaceRange(newitems);

      SelectedItem = fItems.FirstOrDefault();
      Items = new ListCollectionViewEx(fItems);

      // With no items, SelectedItem stays null and the multi-selection stays empty. Otherwise the
      // first row is added to it.
      SelectedItem = fItems.FirstOrDefault();
      if (SelectedItem != null)
        SelectedItems.Add(SelectedItem);
    }

    /// <summary>
    /// The icon is looked up in the file image table by the cache item's Format.
    /// </summary>
    BitmapImage _Icon(ICacheItem item)
    {
      return fImages.File[item.Format];
    }

    /// <summary>
    /// Copies rows whose IsSelected flag is set into the selection, but only if at least one is
    /// set; otherwise the existing selection is kept.
    /// </summary>
    public void Initialize()
    {
      var selected = fItems.Where(item => item.IsSelected).ToArray();
      if (selected.Count() > 0)
        fSelectedItems.ReplaceRange(selected);
      _UpdateState();
    }

    #endregion

    #region Private members

    /// <summary>
    /// Every row is flagged. Then fItems goes through the SelectedItems setter, which clears
    /// fSelectedItems and refills it from fItems.
    /// </summary>
    void _SelectAll()
    {
      fItems.ForEach(item => item.IsSelected = true);
      SelectedItems = fItems;
    }
    void _Checkin()
    {
      fPubsub.Publish(new RequestCheckin(SelectedCacheItems));
    }
    void _Revert()
    {
      fPubsub.Publish(new RequestRevert(SelectedCacheItems));
    }
    void _Delete()
    {
      fPubsub.Publish(new RequestDelete(SelectedCacheItems));
    }
    void _UpdateState()
    {
      OnPropertyChanged(nameof(CanCheckin));
      OnPropertyChanged(nameof(CanRevert));
      OnPropertyChanged(nameof(CanDelete));
    }
    /// <summary>
    /// ToArray snapshots the selection, so later selection changes do not alter a request already
    /// published.
    /// </summary>
    IEnumerable<ICacheItem> SelectedCacheItems =>
      fSelectedItems.Select(item => item.Item).ToArray();

    #endregion
    #region Private Data Members

    IPubSub fPubsub;
    IImages fImages;

    ObservableCollection<MyFileItem> fItems = 
      new ObservableCollection<MyFileItem>();
    /// <summary>
    /// Holds the multi-selection reported by the view. It is kept apart from the rows' IsSelected
    /// flags.
    /// </summary>
    List<MyFileItem> fSelectedItems = 
      new List<MyFileItem>();
    MyFileItem fSelectedItem;

    #endregion
  }
}
