/*
 * Holds the state behind the recycle-bin page and turns user commands into published messages. The
 * state is a sorted collection of item wrappers, one current item and a separate multi-selection
 * list. Initialize must run first: it stores the close callback, wraps and sorts the items with
 * their icons, exposes them through a collection view and seeds the selection with the first item.
 * The view then pushes its selection through SelectedItems, which refreshes the three Can flags.
 * Restore and Delete publish the selected domain items over the pub/sub channel, and Clear selects
 * everything before deleting.
 */
namespace DalveRo.SPO.App.View.RecycleBin
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.IO;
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
   using DalveRo.SPO.Domain.RecycleBin;

   internal sealed class RecycleBinPageModel : BindableBase, IPurgeable
   {
      private IPubSub fPubsub;
      private IImages fImages;
      private ObservableCollection<RecycledItemModel> fItems = new ObservableCollection<RecycledItemModel>();
      private RecycledItemModel fSelectedItem;
      /// <summary>
      /// Backing list for SelectedItems. The setter replaces its contents instead of the reference,
      /// so the getter keeps returning this same instance.
      /// </summary>
      private List<RecycledItemModel> fSelectedItems = new List<RecycledItemModel>();

      public RecycleBinPageModel(IPubSub pubsub, IImages images)
      {
         fPubsub = pubsub;
         fImages = images;
      }

      public void Purge()
      {
         fPubsub?.Purge();
         fItems?.FirstOrDefault()?.Item?.Dispose();

         Cancel = null;
         this.Nullify();
      }

      public object Nls { get; set; }

      public ICollectionView Items { get; private set; }

      public RecycledItemModel SelectedItem
      {
         get { return fSelectedItem; }
         set
         {
            if (SetProperty(ref fSelectedItem, value, "SelectedItem"))
            {
               OnPropertyChanged("SelectedItem");
               _UpdateState();
            }
         }
      }

      public IList SelectedItems
      {
         get { return fSelectedItems; }
         set
         {
            if (fSelectedItems == null)
            {
               return;
            }

            fSelectedItems.Clear();
            if (value != null)
            {
               // Cast throws InvalidCastException if the incoming list holds anything other than
               // RecycledItemModel entries.
               fSelectedItems.ReplaceRange(value.Cast<RecycledItemModel>());
            }
            _UpdateState();
         }
      }

      /// <summary>
      /// All three flags depend only on whether the multi-selection is non-empty, so they are true
      /// or false together.
      /// </summary>
      public bool CanRestore => !fSelectedItems.IsEmpty();
      public bool CanDelete => CanRestore;
      public bool CanClear => CanRestore;

      public Action Cancel { get; private set; }

      #region Commands
      /// <summary>
      /// Each getter builds a new DelegateCommand on every read.
      /// </summary>
      public ICommand SelectAllCommand => new DelegateCommand(_SelectAll);
      public ICommand RestoreCommand => new DelegateCommand(_Restore);
      public ICommand DeleteCommand => new DelegateCommand(_Delete);
      public ICommand ClearCommand => new DelegateCommand(_Clear);
      public ICommand CloseCommand => new DelegateCommand(() => Cancel());
      #endregion

      public void Initialize(IEnumerable<IRecycledItem> objs, Action cancel)
      {
         Cancel = cancel;

         // Sorting uses RecycledItemModel.CompareTo: items are grouped by base type, then ordered
         // by name, then by container path.
         var items = objs.Select(obj => new RecycledItemModel(obj, _Icon(obj))).OrderBy(item => item).ToArray();
         fItems.ReplaceRange(items);
         SelectedItem = fItems.FirstOrDefault();

         Items = new ListCollectionViewEx(fItems);
         SelectedItem = fItems.FirstOrDefault();
         // The first item is also put into the multi-selection, so for a non-empty bin CanRestore
         // is true right after Initialize.
         if (SelectedItem != null)
         {
            SelectedItems.Add(SelectedItem);
         }
      }

      /// <summary>
      /// Folders get the application's folder image and files get a file image looked up by their
      /// format. Any other base type gets a null icon.
      /// </summary>
      private BitmapImage _Icon(IRecycledItem item)
      {
         switch (item.BaseType)
         {
            case CmsType.Folder:
               return fImages.App[Assets.Folder];

            case CmsType.File:
               return fImages.File[item.Format];

            default:
               return null;
         }
      }

      private void _SelectAll()
      {
         // Marks each wrapper selected so anything bound to IsSelected shows it as well.
         fItems.ForEach(item =>
            {
               item.IsSelected = true;
            });

         // Passing fItems through the setter copies every wrapper into the selection list and
         // raises the Can notices.
         SelectedItems = fItems;
      }

      private void _Restore()
      {
         fPubsub.Publish(new RestoreRecycledItems(TargetItems));
      }

      private void _Delete()
      {
         fPubsub.Publish(new DeleteRecycledItems(TargetItems));
      }

      private void _Clear()
      {
         // Clear deletes every item in the bin, not only the current selection, because it selects
         // all items first.
         _SelectAll();
         _Delete();
      }

      private void _UpdateState()
      {
         OnPropertyChanged("CanRestore");
         OnPropertyChanged("CanDelete");
         OnPropertyChanged("CanClear");
      }

      /// <summary>
      /// ToArray takes a snapshot, so the published message does not follow later changes to the
      /// selection list.
      /// </summary>
      private IEnumerable<IRecycledItem> TargetItems => fSelectedItems.Select(item => item.Item).ToArray();
   }
}
