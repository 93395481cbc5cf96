/*
 * Holds the ObjectItem rows of one tree level or list and keeps them in step with CMS objects. A
 * dummy first item stands for children not yet loaded: NotLoaded reports it, and every add path
 * except Set and Replace first clears it through _Prepare. Under the root parent new objects are
 * appended in arrival order. Under any other parent each object is inserted at its sorted place by
 * ObjectItemComparer.Instance. Remove and Purge call Purge on the items they drop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectItemCollection : ObservableCollection<ObjectItem>, IPurgeable
    {
        public void Purge()
        {
            this.ForEach(item => item.Purge());
            this.Clear();
        }
        /// <summary>
        /// True when the collection is empty or starts with the dummy placeholder, so an empty list
        /// also counts as not loaded.
        /// </summary>
        public bool NotLoaded
        {
            get
            {
                var item0 = this.FirstOrDefault();
                return item0 == null || item0.IsDummy;
            }
        }
        /// <summary>
        /// Each read builds a fresh view over this collection and filters it to containers and
        /// dummy items. A tree can therefore show folders and the loading placeholder but no plain
        /// entries.
        /// </summary>
        public ICollectionView ContainerView
        {
            get
            {
                var view = View;
                view.Filter = _ContainerFilter;
                return view;
            }
        }
        /// <summary>
        /// Builds a new ListCollectionViewEx on each access, so views do not share filter or sort
        /// state.
        /// </summary>
        public ICollectionView View => new ListCollectionViewEx(this);
        /// <summary>
        /// Under the root the item gets an EntryId taken from data. Elsewhere data is not used and
        /// the object goes through the sorted insert.
        /// </summary>
        public void Insert(ICmsObject newObj, IObjectItem parent, dynamic data)
        {
            if (parent.IsRoot)
            {
                _AddEntry(newObj, parent, data);
                return;
            }
            Insert(new[] { newObj }, parent);
        }
        /// <summary>
        /// Entries that are not ObjectItem are dropped, and the dummy placeholder is not cleared
        /// here first.
        /// </summary>
        public void Set(IEnumerable<IObjectItem> items)
        {
            var objItems = items.Select(item => item as ObjectItem).Where(item => item != null);
            this.ReplaceRange(objItems);
        }
        public void Insert(IEnumerable<ICmsObject> newObjs, IObjectItem parent)
        {
            _Prepare();
            var objItems = newObjs.Select(obj => new ObjectItem(obj, parent));
            if (parent.IsRoot)
            {
                this.AddRange(objItems);
                return;
            }
            // Sorted insert: with rows A and C, B goes before C, the first row that compares
            // greater. This keeps the order only if the rows are already sorted.
            objItems.ForEach(item => _InsertChild(item, ObjectItemComparer.Instance));
        }
        /// <summary>
        /// An object whose Name matches an existing row by MatchPath updates that row in place
        /// through Sync. Only the rest become new rows, appended under the root or inserted sorted
        /// elsewhere.
        /// </summary>
        public void AddOrUpdate(IEnumerable<ICmsObject> newObjs, IObjectItem parent)
        {
            _Prepare();
            var objItems = new List<ObjectItem>();
            foreach (var newObj in newObjs)
            {
                var item = _FindByName(newObj.Name);
                if (item != null)
                {
                    item.Sync(newObj);
                    continue;
                }
                objItems.Add(new ObjectItem(newObj, parent));
            }
            if (parent.IsRoot)
            {
                this.AddRange(objItems);
                return;
            }
            objItems.ForEach(item => _InsertChild(item, ObjectItemComparer.Instance));
        }
        public IObjectItem Find(CmsId cid)
        {
            return this.FirstOrDefault(item => item.Id == cid);
        }
        public IObjectItem Find(string chronicleId)
        {
            return this.FirstOrDefault(item => item.ChronicleId.MatchGuid(chronicleId));
        }
        public IObjectItem FindExact(CmsId cid)
        {
            return this.FirstOrDefault(item => item.Id.ExactEquals(cid));
        }
        /// <summary>
        /// A null predicate removes and purges everything. Otherwise the predicate runs twice per
        /// row, once to purge the matches and once to keep the rest, so it must give the same
        /// answer both times.
        /// </summary>
        public void Remove(Predicate<IObjectItem> select)
        {
            if (select == null)
            {
                Purge();
                return;
            }
            this.Where(item => select(item)).ForEach(item => item.Purge());
            var remaining = this.Where(item => !select(item)).ToArray();
            this.ReplaceRange(remaining);
        }
        public IObjectItem FindNextCandidate(IEnumerable<IObjectItem> items)
        {
            return ListExtensions.FindNextCandidate<ObjectItem>(this, items.Cast<ObjectItem>());
        }
        /// <summary>
        /// The item must not be the first row, and for MoveDown not the last, since the target
        /// index would fall outside the collection and Move would throw.
        /// </summary>
        public void MoveUp(ObjectItem item)
        {
            var oldIndex = this.IndexOf(item);
            var newIndex = oldIndex - 1;
            Move(oldIndex, newIndex);
        }
        public void MoveDown(ObjectItem item)
        {
            var oldIndex = IndexOf(item);
            var newIndex = oldIndex + 1;
            Move(oldIndex, newIndex);
        }
        public void Replace(IEnumerable<IObjectItem> items)
        {
            // Null leaves the rows unchanged, and entries that are not ObjectItem are skipped.
            if (items == null) return;
            this.ReplaceRange(items.OfType<ObjectItem>().ToArray());
        }
        // impl
        private void _Prepare()
        {
            // Only a dummy in the first position counts. It is dropped so real rows do not sit
            // beside the placeholder.
            if (this.FirstOrDefault()?.IsDummy == true)
            {
                Clear();
            }
        }
        private void _AddEntry(ICmsObject newObj, IObjectItem parent, dynamic data)
        {
            _Prepare();
            var item = new ObjectItem(newObj, parent) { ["EntryId"] = data.EntryId };
            base.Add(item);
        }
        private void _InsertChild(ObjectItem newItem, ObjectItemComparer comparer)
        {
            // refItem is null when no row compares greater than the new one.
            var refItem = this.FirstOrDefault(item => comparer.Compare(item, newItem) > 0);
            this.AddOrInsert(newItem, refItem);
        }
        private bool _ContainerFilter(object obj)
        {
            var item = obj as IObjectItem;
            return item != null && (item.IsContainer || item.IsDummy);
        }
        private IObjectItem _FindByName(string name)
        {
            return this.FirstOrDefault(item => item.Name.MatchPath(name));
        }
    }
}
