/*
 * Lets the user build two ordered lists of query fields, common fields and list fields, by picking
 * from an alphabetized list of a list's fields, and then publishes the result. Initialize(listId,
 * fields) fills the source collection. Initialize(commonFields, listFields) seeds the two
 * destinations. The commands add copies of the selected source fields to a destination, remove
 * selected items, or reorder them. Finish and Cancel each publish a QueryFieldsUpdated message
 * over the IPubSub passed to the constructor. Each backing collection is wrapped once in a
 * collection view, so bindings see changes made to the collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Common;
using DalveRo.SPO.View.Fields;

namespace DalveRo.SPO.App.View.Search
{
internal sealed class QueryFieldsPageModel : BindableBase, IPurgeable
{
   private readonly IPubSub fPubSub;

   private string fListId;

   /// <summary>
   /// fFields holds the selectable source items, while fCommonFields and fListFields are the two
   /// destinations that the commands edit.
   /// </summary>
   private readonly ObservableCollection<FieldItem> fFields = new ObservableCollection<FieldItem>();
   private readonly ObservableCollection<FieldItem> fCommonFields = new ObservableCollection<FieldItem>();
   private readonly ObservableCollection<FieldItem> fListFields = new ObservableCollection<FieldItem>();

   public QueryFieldsPageModel(IPubSub pubsub)
   {
      fPubSub = pubsub;
      // The views are created once over the backing collections, so the commands change the
      // collections, never the views.
      Fields = new ListCollectionViewEx(fFields);
      CommonFields = new ListCollectionViewEx(fCommonFields);
      ListFields = new ListCollectionViewEx(fListFields);
   }

   public void Purge()
   {
      fPubSub?.Purge();

      // The callback is dropped so that no move result reaches a view after purging.
      NotifyView = null;

      this.Nullify();
   }

   public void OnViewLoaded()
   {
      Fields.Refresh();
      CommonFields.Refresh();
      ListFields.Refresh();
   }

   public object Nls { get; set; }

   public ICollectionView Fields { get; }
   public ICollectionView CommonFields { get; }
   public ICollectionView ListFields { get; }


   /// <summary>
   /// Each read builds a new DelegateCommand, so two reads of one property give two distinct
   /// instances.
   /// </summary>
   public ICommand AddCommonFieldsCommand
   {
      get { return new DelegateCommand(_AddCommonFields); }
   }

   public ICommand RemoveCommonFieldsCommand
   {
      get { return new DelegateCommand(_RemoveCommonFields); }
   }

   public ICommand AddListFieldsCommand
   {
      get { return new DelegateCommand(_AddListFields); }
   }

   public ICommand RemoveListFieldsCommand
   {
      get { return new DelegateCommand(_RemoveListFields); }
   }

   public ICommand MoveUpCommonFieldCommand
   {
      get { return new DelegateCommand(_MoveUpCommonField); }
   }

   public ICommand MoveDownCommonFieldCommand
   {
      get { return new DelegateCommand(_MoveDownCommonField); }
   }

   public ICommand MoveUpListFieldCommand
   {
      get { return new DelegateCommand(_MoveUpListField); }
   }

   public ICommand MoveDownListFieldCommand
   {
      get { return new DelegateCommand(_MoveDownListField); }
   }

   public ICommand FinishCommand
   {
      get { return new DelegateCommand(_Finish); }
   }

   public ICommand CancelCommand
   {
      get { return new DelegateCommand(_Cancel); }
   }

   private void _AddCommonFields()
   {
      _AddFields(fCommonFields, CommonFields);
   }

   private void _RemoveCommonFields()
   {
      // ToArray takes a snapshot first, because removing items while the live Where query still
      // enumerates the collection would throw.
      foreach (FieldItem elem in fCommonFields.Where(f => f.IsSelected).ToArray())
      {
         fCommonFields.Remove(elem);
      }
   }

   private void _AddListFields()
   {
      _AddFields(fListFields, ListFields);
   }

   private void _RemoveListFields()
   {
      foreach (FieldItem elem in fListFields.Where(f => f.IsSelected).ToArray())
      {
         fListFields.Remove(elem);
      }
   }

   private void _MoveUpCommonField()
   {
      // The selection predicate goes to MoveUp, and its return value is handed to NotifyView;
      // nothing is sent when no callback is set.
      var view = fCommonFields.MoveUp(fi => fi.IsSelected);
      NotifyView?.Invoke(view);
   }

   private void _MoveDownCommonField()
   {
      var view = fCommonFields.MoveDown(fi => fi.IsSelected);
      NotifyView?.Invoke(view);
   }

   private void _MoveUpListField()
   {
      var view = fListFields.MoveUp(fi => fi.IsSelected);
      NotifyView?.Invoke(view);
   }

   private void _MoveDownListField()
   {
      var view = fListFields.MoveDown(fi => fi.IsSelected);
      NotifyView?.Invoke(view);
   }

   private void _Finish()
   {
      // The QueryField values are taken in the collections' current order, so the move commands
      // decide the published order.
      var common = fCommonFields.Select(f => f.QueryField).ToArray();
      var list = fListFields.Select(f => f.QueryField).ToArray();

      fPubSub.Publish(new QueryFieldsUpdated(common, fListId, list));
   }

   private void _Cancel()
   {
      // Cancel publishes the same message type with all three values null, instead of the current
      // choices.
      fPubSub.Publish(new QueryFieldsUpdated(null, null, null));
   }

   public void Initialize(string listId, IEnumerable<IField> fields)
   {
      fListId = listId;

      // Fields are sorted by DisplayName before wrapping, and AddRange appends, so a second call
      // adds to the existing source items.
      var items = fields.OrderBy(f => f.DisplayName).Select(f => new FieldItem(f)).ToArray();

      fFields.AddRange(items);

      // Every item whose DisplayName occurs more than once is switched to its unique name. For
      // example, two fields both shown as "Title" give a count of 2 each, while a name that occurs
      // once is left as it is.
      _MarkUniqueName(fFields);
   }

   public void Initialize(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
   {
      var commons = commonFields.Select(df => new FieldItem(df));
      fCommonFields.ReplaceRange(commons);

      // List fields are wrapped as OrderFieldItem, whereas common fields use plain FieldItem.
      var orders = listFields.Select(df => new OrderFieldItem(df));
      fListFields.ReplaceRange(orders);
   }

   public Action<object> NotifyView { get; set; }

   private void _MarkUniqueName(ObservableCollection<FieldItem> fields)
   {
      foreach (var field in fields)
      {
         var found = fields.Where(f => f.DisplayName == field.DisplayName).Count();
         if (found > 1)
         {
            field.UseUniqueName();
         }
      }
   }

   /// <summary>
   /// The selection is copied with ToArray, so later changes to IsSelected don't affect a filter
   /// already taken.
   /// </summary>
   private IEnumerable<FieldItem> SelectedFields => fFields.Where(f => f.IsSelected).ToArray();

   private void _AddFields(ObservableCollection<FieldItem> store,
                           ICollectionView view)
   {
      // Items whose InternalName is already in the store are skipped, and the rest are cloned. For
      // example, if A and B are selected and the store holds B, only a clone of A is added.
      var fields = SelectedFields.Where(f => !store.Any(df => df.InternalName == f.InternalName))
                                            .Select(f => f.Clone())
                                            .ToArray();

      fields.ForEach(f => f.IsSelected = true);

      // When nothing new is added, this returns before deselecting, so the store keeps its current
      // selection.
      if (fields.IsEmpty()) { return; }

      // The existing items are deselected so that only the newly added ones stay selected.
      store.ForEach(f => f.IsSelected = false);

      store.AddRange(fields);

      view.Refresh();
      // The refresh runs before MoveCurrentTo so that the view contains the first added item when
      // it is made current.
      view.MoveCurrentTo(fields.First());
   }
}
}
