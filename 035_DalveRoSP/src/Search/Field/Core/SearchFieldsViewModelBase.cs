/*
 * Shared list logic for the display and sort field managers: an observable list of items, the
 * current selection, a delete command and drag and drop handling. Field infos dragged in are
 * copied into the list as new items made by _CreateItem. Items of the list's own type are moved,
 * which removes them from their source list first. Adds from drops and from the display add
 * command go through _AddOrInsertFields, which skips items whose name already matches an entry in
 * the list and reports to the mode monitor when something is added.
 */
using Microsoft.Practices.Prism.Commands;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.ViewModel;
using DalveRo.Wpf.Library;
using DalveRo.Wpf.Library.Base;
using DalveRo.Wpf.Library.DnD;

namespace DalveRo.SP.Search.Field.Core
{
    internal abstract class SearchFieldsViewModelBase<T>
        : NotificationObject where T : class, IMatchable<IFieldInfoViewModel>
    {
        private readonly ObservableCollection<T> fFields = new ObservableCollection<T>();
        /// <summary>
        /// Set by the selection command and used by delete.
        /// </summary>
        private readonly List<T> fSelectedFields = new List<T>();

        protected SearchFieldsViewModelBase(IObjectModeMonitor modeMonitor)
        {
            _ModeMonitor = modeMonitor;

            SelectionChangedCommand = new DelegateCommand<object>(_SelectionChanged);
            DeleteCommand = new DelegateCommand(_DeleteFields);
        }

        public ObservableCollection<T> Fields
        {
            get { return fFields; }
        }

        public ICommand SelectionChangedCommand { get; private set; }

        public ICommand DeleteCommand { get; private set; }

        protected IObjectModeMonitor _ModeMonitor { get; private set; }

        /// <summary>
        /// Copy is tested first, so data that is a field info gets Copy. A null target item is
        /// accepted. When neither test passes, the drop info is left unchanged.
        /// </summary>
        protected void _DragOver(DropInfo dropInfo)
        {
            var data = dropInfo.Data;
            var target = dropInfo.TargetItem;

            if (_IsDropDataCopyable(data) && _IsDropTargetValid(target))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Copy;
            }
            else if (_IsDropDataMovable(data) && _IsDropTargetValid(target))
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
        }

        protected void _Drop(DropInfo dropInfo)
        {
            // A target that is not a T becomes null and is passed on as the insertion point.
            var targetField = dropInfo.TargetItem as T;

            // Short-circuit OR: the first handler that recognises the data handles it, and the
            // rest are skipped.
            bool dirty =
                _DropFieldInfo(dropInfo, targetField)
                || _DropFieldsInfo(dropInfo, targetField)
                || _DropField(dropInfo, targetField)
                || _DropFields(dropInfo, targetField);

            if (dirty)
                _ModeMonitor.NotifyChange();
        }

        protected void _AddOrInsertFields(IEnumerable<T> fieldViewModels, T targetField)
        {
            // The filter checks against the list as it was before this add, so repeats inside the
            // incoming batch are not removed. For example, if the list holds Title and Title and
            // Author are dropped, only Author is added.
            var avails = (from f in fieldViewModels
                          where !Fields.Any(f2 => f2.MatchTo(f as IFieldInfoViewModel))
                          select f).ToArray();

            Fields.AddOrInsertRange(avails, targetField);

            // Reports only when something was actually added.
            if (avails.Any())
                _ModeMonitor.NotifyChange();
        }

        private void _SelectionChanged(object items)
        {
            // The cast is deferred and throws while ReplaceRange enumerates it if an item is not a
            // T.
            var fields = ((IList)items).Cast<T>();

            fSelectedFields.ReplaceRange(fields);
        }

        private void _DeleteFields()
        {
            // Reports to the monitor even when the selection is empty.
            fFields.RemoveCorrelatedRange(fSelectedFields);

            _ModeMonitor.NotifyChange();
        }

        private static bool _IsDropDataCopyable(object data)
        {
            return data is IFieldInfo
                   || data is IEnumerable<IFieldInfo>;
        }

        private static bool _IsDropDataMovable(object data)
        {
            return data is T || data is IEnumerable<T>;
        }

        private static bool _IsDropTargetValid(object target)
        {
            return target is T || target == null;
        }

        /// <summary>
        /// The drag source collection must implement IList or the cast throws.
        /// </summary>
        private static IList _ToDragSource(DropInfo dropInfo)
        {
            return (IList) dropInfo.DragInfo.SourceCollection;
        }

        private bool _DropFieldInfo(DropInfo dropInfo, T targetField)
        {
            var fieldInfo = dropInfo.Data as IFieldInfo;
            if (fieldInfo == null) return false;

            _AddOrInsertFields(new[] {_CreateItem(fieldInfo)}, targetField);

            return true;
        }

        private bool _DropFieldsInfo(DropInfo dropInfo, T targetField)
        {
            var fieldInfos = dropInfo.Data as IEnumerable<IFieldInfo>;
            if (fieldInfos == null) return false;

            var fields = fieldInfos.Select(_CreateItem);

            _AddOrInsertFields(fields, targetField);

            return true;
        }

        /// <summary>
        /// Removes the item from its source before adding, so a drag within the same list acts as a
        /// reorder: the item is no longer in the list when the duplicate filter runs.
        /// </summary>
        private bool _DropField(DropInfo dropInfo, T targetField)
        {
            var field = dropInfo.Data as T;
            if (field == null) return false;

            _ToDragSource(dropInfo).Remove(field);
            _AddOrInsertFields(new[] {field}, targetField);

            return true;
        }

        private bool _DropFields(DropInfo dropInfo, T targetField)
        {
            var fields = dropInfo.Data as IEnumerable<T>;
            if (fields == null) return false;

            // Built once, so the same items are removed and then added without enumerating the
            // data twice.
            var impFields = fields as T[] ?? fields.ToArray();

            _ToDragSource(dropInfo).RemoveRange(impFields);
            _AddOrInsertFields(impFields, targetField);

            return true;
        }

        protected abstract T _CreateItem(IFieldInfo fieldInfo);
    }
}
