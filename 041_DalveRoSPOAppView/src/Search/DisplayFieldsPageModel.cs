/*
 * Backs a page where the user picks which fields a search shows and sorts by. Three private
 * collections hold the available fields, the chosen display fields and the chosen sort fields, and
 * each is exposed through a collection view for binding. Initialize with fields and a callback
 * fills the available list, and the other Initialize seeds the two chosen lists. Commands copy,
 * remove or reorder the selected items, and each reorder passes the moved item to NotifyView so
 * the page can scroll to it. Finish or Cancel reports back through the callback, with arrays or
 * with nulls.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.View;
using DalveRo.SPO.View.Fields;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Search
{
    internal sealed class DisplayFieldsPageModel: BindableBase, IPurgeable
    {
        public DisplayFieldsPageModel()
        {
            // Field initializers run before this body, so each view wraps a collection that
            // already exists.
            this.Fields = new ListCollectionViewEx(fFields);
            this.DisplayFields = new ListCollectionViewEx(fDisplayFields);
            this.OrderFields = new ListCollectionViewEx(fOrderFields);
        }

        // Event Handlers ////////////////////
        public void Purge()
        {
            // Dropping the view callback keeps a purged model from calling into the page.
            NotifyView = null;
            this.Nullify();
        }

        public void OnViewLoaded()
        {
            // The page calls this on its first Loaded event; refreshing lets the bound lists
            // reflect items that Initialize added before then.
            this.Fields.Refresh();
            this.DisplayFields.Refresh();
            this.OrderFields.Refresh();
        }

        // Bindable Properties ////////////////////
        public Object Nls
        { get; set; }

        public ICollectionView Fields
        { get; }

        public ICollectionView DisplayFields
        { get; }

        public ICollectionView OrderFields
        { get; }

        public ICommand AddDisplayFieldsCommand
        {
            // Each read creates a fresh command bound to the private handler, and no command
            // object is cached.
            get { return new DelegateCommand(_AddDisplayFields); }
        }

        public ICommand RemoveDisplayFieldsCommand
        {
            get { return new DelegateCommand(_RemoveDisplayFields); }
        }

        public ICommand AddOrderFieldsCommand
        {
            get { return new DelegateCommand(_AddOrderFields); }
        }

        public ICommand RemoveOrderFieldsCommand
        {
            get { return new DelegateCommand(_RemoveOrderFields); }
        }

        public ICommand MoveUpDisplayFieldCommand
        {
            get { return new DelegateCommand(_MoveUpDisplayField); }
        }

        public ICommand MoveDownDisplayFieldCommand
        {
            get { return new DelegateCommand(_MoveDownDisplayField); }
        }

        public ICommand MoveUpOrderFieldCommand
        {
            get { return new DelegateCommand(_MoveUpOrderField); }
        }

        public ICommand MoveDownOrderFieldCommand
        {
            get { return new DelegateCommand(_MoveDownOrderField); }
        }

        public ICommand FinishCommand
        {
            get { return new DelegateCommand(_Finish); }
        }

        public ICommand CancelCommand
        {
            get { return new DelegateCommand(_Cancel); }
        }

        // Private Methods ////////////////////
        private void _AddDisplayFields()
        {
            // Matching is by InternalName, so nothing already shown is added twice. Example: with
            // A and B selected and B already listed, only a clone of A is added.
            var toAdd = (from f in SelectedFields
                         where ! fDisplayFields.Any(df => df.InternalName == f.InternalName)
                         select f.Clone()).ToArray();
            fDisplayFields.AddRange(toAdd);
        }

        private void _RemoveDisplayFields()
        {
            // ToArray takes a snapshot first, because removing from the collection while its Where
            // query is still enumerating would throw.
            foreach (var toRemove in fDisplayFields.Where(f => f.IsSelected).ToArray())
                fDisplayFields.Remove(toRemove);
        }

        private void _AddOrderFields()
        {
            // This uses the same InternalName check as the display list, but each entry is a new
            // OrderFieldItem built from the field's QueryField.
            var toAdd = (from f in SelectedFields
                         where ! fOrderFields.Any(df => df.InternalName == f.InternalName)
                         select new OrderFieldItem(f.QueryField)).ToArray();
            fOrderFields.AddRange(toAdd);
        }

        private void _RemoveOrderFields()
        {
            foreach (var toRemove in fOrderFields.Where(f => f.IsSelected).ToArray())
                fOrderFields.Remove(toRemove);
        }

        private void _MoveUpDisplayField()
        {
            // NotifyView is null while no page is attached, and the null-conditional call then
            // skips the scroll.
            var moved = fDisplayFields.MoveUp(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveDownDisplayField()
        {
            var moved = fDisplayFields.MoveDown(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveUpOrderField()
        {
            var moved = fOrderFields.MoveUp(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _MoveDownOrderField()
        {
            var moved = fOrderFields.MoveDown(fi => fi.IsSelected);
            NotifyView?.Invoke(moved);
        }

        private void _Finish()
        {
            // Both lists are copied to arrays, so later edits do not change what the callback
            // received. Nothing happens if Initialize has not set the callback.
            fUpdate?.Invoke(fDisplayFields.ToArray(), fOrderFields.ToArray());
        }

        private void _Cancel()
        {
            // A cancel reaches the callback as null for both lists.
            fUpdate?.Invoke(null, null);
        }


        // Public Methods ////////////////////
        public void Initialize(IEnumerable<IField> fields,
            Action<IEnumerable<FieldItem>, IEnumerable<OrderFieldItem>> update)
        {
            // Available fields are ordered by DisplayName before wrapping, so the list shows them
            // alphabetically.
            var fieldItems = (from f in fields
                              orderby f.DisplayName
                              select new FieldItem(f)).ToArray();
            fFields.AddRange(fieldItems);
            _MarkUniqueName(fFields);

            fUpdate = update;
        }

        public void Initialize(IEnumerable<QueryField> displayFields, IEnumerable<SortableField> orderFields)
        {
            var df = from qf in displayFields
                     select new FieldItem(qf);
            // These lists are replaced wholesale from the given query fields, with no InternalName
            // duplicate check.
            fDisplayFields.ReplaceRange(df);

            var ofs = from qf in orderFields
                      select new OrderFieldItem(qf);
            fOrderFields.ReplaceRange(ofs);
        }

        public Action<object> NotifyView
        { get; set; }

        // Private Methods /////////////
        private void _MarkUniqueName(ObservableCollection<FieldItem> fields)
        {
            foreach (var field in fields)
            {
                // The count includes the field itself, so a count above one means another field
                // shares its display name. Example: Title, Title, Date marks both Title items and
                // leaves Date alone.
                int count = (from f in fields
                             where f.DisplayName == field.DisplayName
                             select f).Count();
                if (count > 1)
                {
                    field.UseUniqueName();
                }
            }
        }

        // Private Properties /////////////
        private IEnumerable<FieldItem> SelectedFields
        {
            get {
                var fields = (from f in fFields
                              where f.IsSelected
                              select f).ToArray();
                return fields;
            }
        }

        //////////////////////////////
        private Action<IEnumerable<FieldItem>, IEnumerable<OrderFieldItem>> fUpdate;
        /// <summary>
        /// The views built in the constructor wrap these instances, so the lists are changed in
        /// place rather than reassigned.
        /// </summary>
        private ObservableCollection<FieldItem> fFields = new ObservableCollection<FieldItem>();
        private ObservableCollection<FieldItem> fDisplayFields = new ObservableCollection<FieldItem>();
        private ObservableCollection<OrderFieldItem> fOrderFields = new ObservableCollection<OrderFieldItem>();
    }
}
