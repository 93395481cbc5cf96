/*
 * Holds the state of a field picker: one sorted list of available fields plus two ordered target
 * lists, common fields and list fields, each wrapped in a collection view for binding. The first
 * Initialize, which takes the list id, the fields and a callback, has to run first. The second
 * Initialize then fills the target lists and keeps saved copies of them for Cancel. Add commands
 * copy the selected available fields into a target list, remove and move commands act on what is
 * selected in that list, and Finish or Cancel reports back through the callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.View.Fields
{
    public sealed class SelectFieldsViewModel : Kit.Wpf.Mvvm.BindableBase, IPurgeable
    {
        private string                                                                                  fListId;
        private Action<string, IEnumerable<QueryField>, IEnumerable<QueryField>>   fAction;
        private readonly ObservableCollection<FieldItem>                          fFields             = new ObservableCollection<FieldItem>();
        private readonly ObservableCollection<FieldItem>                          fCommonFields       = new ObservableCollection<FieldItem>();
        private readonly ObservableCollection<FieldItem>                          fListFields         = new ObservableCollection<FieldItem>();
        private readonly ObservableCollection<FieldItem>                          fSavedCommonFields  = new ObservableCollection<FieldItem>();
        private readonly ObservableCollection<FieldItem>                          fSavedListFields    = new ObservableCollection<FieldItem>();

        #region | Constructor |
        public SelectFieldsViewModel()
        {
            // Each view wraps its backing ObservableCollection, so bindings see every add, remove
            // and move made on these collections.
            Fields              = new ListCollectionViewEx(fFields);
            CommonFields        = new ListCollectionViewEx(fCommonFields);
            ListFields          = new ListCollectionViewEx(fListFields);
        }
        #endregion

        #region | IPurgeable |
        public void Purge()
        {
            NotifyView      = null;
            this.Nullify();
        }
        #endregion

        #region | Public Properities |
        public object                               Nls             { get; set; }
        public ICollectionView                      Fields          { get; }
        public ICollectionView                      CommonFields    { get; }
        public ICollectionView                      ListFields      { get; }
        #endregion

        #region | Commands |
        /// <summary>
        /// Every command property builds a new DelegateCommand on each read, wrapping the matching
        /// private method below.
        /// </summary>
        public ICommand AddCommonFieldsCommand
        {
            get
            {
                return new DelegateCommand(_AddCommonFields);
            }
        }

        public ICommand RemoveCommonFieldsCommand
        {
            get
            {
                return new DelegateCommand(_RemoveCommonFields);
            }
        }

        public ICommand AddListFieldsCommand
        {
            get
            {
                return new DelegateCommand(_AddListFields);
            }
        }

        public ICommand RemoveListFieldsCommand
        {
            get
            {
                return new DelegateCommand(_RemoveListFields);
            }
        }


        public ICommand MoveUpCommonFieldCommand
        {
            get
            {
                return new DelegateCommand(_MoveUpCommonField);
            }
        }

        public ICommand MoveDownCommonFieldCommand
        {
            get
            {
                return new DelegateCommand(_MoveDownCommonField);
            }
        }

        public ICommand MoveUpListFieldCommand
        {
            get
            {
                return new DelegateCommand(_MoveUpListField);
            }
        }

        public ICommand MoveDownListFieldCommand
        {
            get
            {
                return new DelegateCommand(_MoveDownListField);
            }
        }


        public ICommand FinishCommand
        {
            get
            {
                return new DelegateCommand(_Finish);
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new DelegateCommand(_Cancel);
            }
        }
        #endregion

        #region | Command Executions |
        private void _AddCommonFields()
        {
            // Only available fields that are selected and whose UniqueName is not already in the
            // common list are taken; for example, selecting A and B while A is already present
            // adds only B.
            var fieldItems      = _FindItemsToAdd(fCommonFields);
            if (fieldItems.IsEmpty())
                return;

            // New FieldItem wrappers are made so the target list does not share item objects, and
            // so their IsSelected state, with the available list.
            var createdItems    = _CreateFieldItems(fieldItems);
            _AddItems(fCommonFields, createdItems);
        }

        private void _RemoveCommonFields()
        {
            // ToArray takes a snapshot of the selection first, because removing from the
            // collection while its query is being enumerated would throw.
            var toRemove = fCommonFields.Where(f => f.IsSelected).ToArray();
            foreach (var itr in toRemove)
                fCommonFields.Remove(itr);
        }


        private void _AddListFields()
        {
            var fieldItems      = _FindItemsToAdd(fListFields);
            if (fieldItems.IsEmpty())
                return;

            var createdItems    = _CreateFieldItems(fieldItems);
            _AddItems(fListFields, createdItems);
        }

        private void _RemoveListFields()
        {
            var toRemove = fListFields.Where(f => f.IsSelected).ToArray();
            foreach (var itr in toRemove)
                fListFields.Remove(itr);
        }


        private void _MoveUpCommonField()
        {
            // The value returned by MoveUp goes to the view as the moved item; NotifyView is null
            // while no view has set it, hence the null-conditional call.
            var moved = fCommonFields.MoveUp(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveDownCommonField()
        {
            var moved = fCommonFields.MoveDown(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveUpListField()
        {
            var moved = fListFields.MoveUp(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveDownListField()
        {
            var moved = fListFields.MoveDown(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }


        private void _Finish()
        {
            // Both target lists are copied to arrays, so the callback gets a snapshot in their
            // current order.
            var commonFields    = fCommonFields.Select(f => f.QueryField).ToArray();
            var listFields      = fListFields.Select(f => f.QueryField).ToArray();
            // fAction is set only by the first Initialize, which must have run before Finish or
            // Cancel.
            fAction(fListId, commonFields, listFields);
        }

        private void _Cancel()
        {
            // Restoring from the saved copies undoes the adds, removals and moves made since the
            // second Initialize.
            fCommonFields.ReplaceRange(fSavedCommonFields);
            fListFields.ReplaceRange(fSavedListFields);
            // The callback gets null for the id and for both lists, which is how a caller can tell
            // Cancel from Finish.
            fAction(null, null, null);
        }
        #endregion

        #region | Public Methods |
        public void Initialize(string listId, IEnumerable<IField> fields, Action<string, IEnumerable<QueryField>, IEnumerable<QueryField>> action)
        {
            fListId     = listId;

            // Fields are sorted by DisplayName before wrapping, so the available list and any
            // items added from it keep alphabetical order.
            var fieldItems  = fields.OrderBy(f => f.DisplayName).Select(f => new FieldItem(f)).ToArray();
            fFields.AddRange(fieldItems);
            // The marking has to follow AddRange, because duplicates are counted across the whole
            // of fFields.
            _MarkUniqueName(fFields);
            fAction = action;
        }

        public void Initialize(IEnumerable<QueryField> commonFields, IEnumerable<QueryField> listFields)
        {
            // The Select is deferred, so each ReplaceRange that enumerates it builds new FieldItem
            // objects; the saved lists therefore hold separate items from the displayed ones.
            var commonFieldItems    = commonFields.Select(df => new FieldItem(df));
            fCommonFields.ReplaceRange(commonFieldItems);
            fSavedCommonFields.ReplaceRange(commonFieldItems);

            var listFieldItems      = listFields.Select(df => new FieldItem(df));
            fListFields.ReplaceRange(listFieldItems);
            fSavedListFields.ReplaceRange(listFieldItems);
        }
        #endregion

        #region | Action Properties |
        /// <summary>
        /// Set by SelectFieldsView while it is loaded and cleared on unload or Purge; the move
        /// commands call it with the moved item.
        /// </summary>
        public Action<object> NotifyView { get; set; }
        #endregion

        #region | Utility Methods |
        private void _MarkUniqueName(ObservableCollection<FieldItem> fields)
        {
            foreach (var itr in fields)
            {
                // Mark unique name if duplicate display names are present
                var count = fFields.Where(f => f.DisplayName == itr.DisplayName).Count();
                if (count > 1)
                    itr.UseUniqueName();
            }
        }

        private IEnumerable<FieldItem> SelectedFields
        {
            get
            {
                // Recomputed on each read from the current IsSelected flags of the available
                // fields.
                return fFields.Where(f => f.IsSelected).ToArray();
            }
        }

        private IEnumerable<FieldItem> _FindItemsToAdd(ObservableCollection<FieldItem> fields)
        {
            // Fields are compared by UniqueName, so two fields that share a display name can both
            // be added.
            return SelectedFields.Where(f => !fields.Any(df => df.UniqueName == f.UniqueName)).ToArray();
        }

        private static IEnumerable<FieldItem> _CreateFieldItems(IEnumerable<FieldItem> toAdd)
        {
            return toAdd.Select(fi =>
            {
                var field = new FieldItem(fi.QueryField);
                // The copy keeps the unique-name display when the source had it switched on, so
                // duplicates stay distinguishable in the target list.
                if (fi.UniqueNameActive)
                    field.UseUniqueName();

                return field;

            }).ToArray();
        }

        private void _AddItems(ObservableCollection<FieldItem> fields, IEnumerable<FieldItem> items)
        {
            // New items go at the end of the target list, after any fields that are already there.
            fields.AddRange(items);
        }
        #endregion
    }
}
