/*
 * Drives a term-picking page for a taxonomy property. Initialize keeps the close callback and the
 * property item, then publishes a RequestTermSet on the pub/sub bus. The TermSetFetched reply is
 * handled in _SetUp, which builds a tree of TaxTermItem wrappers for the TermSet view and a flat
 * list of every node for lookups. It also preloads the picked list behind the Terms view from the
 * property's ValueKeys. Commands then edit that picked list, and Done writes it back to the
 * property item before closing. Nls must be assigned before Initialize, because _StartFetch reads
 * Nls.FetchTermSet. Initialize must run before any refresh, because _Refresh(bool) dereferences
 * fPropertyItem.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Models;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.App.View.Metadata
{
    internal sealed class TermSetPageModel : BindableBase, IPurgeable
    {
        /// <summary>
        /// The same bus carries both outgoing requests and incoming replies, and Purge purges it.
        /// </summary>
        private IPubSub fPubSub;
        /// <summary>
        /// Holds only the root nodes of the tree; children hang off each item through item.Add.
        /// </summary>
        private ObservableCollection<TaxTermItem> fTerms = new ObservableCollection<TaxTermItem>();
        private TaxonomyPropertyItem fPropertyItem;
        /// <summary>
        /// Flattened copy of every node at every depth, filled by _Create. TargetItem and the
        /// ValueKeys matching search here, so deep terms can be found too.
        /// </summary>
        private List<TaxTermItem> fAllTerms = new List<TaxTermItem>();
        private Action fClose;
        /// <summary>
        /// Sent as the first argument of every RequestTermSet this model publishes.
        /// </summary>
        private readonly string fId = "TermSetPageModel".Id();
        private string fTitle;
        private string fStatus;
        private bool fLoading;
        /// <summary>
        /// The picked terms in user order; this order is what Done writes to the property.
        /// </summary>
        private ObservableCollection<TaxTermItem> fSelectedTerms = new ObservableCollection<TaxTermItem>();

        public TermSetPageModel(IPubSub pubsub)
        {
            fPubSub = pubsub;
            TermSet = new ListCollectionViewEx(fTerms);
            Terms = new ListCollectionViewEx(fSelectedTerms);
            // Subscribing in the constructor means the reply to the first request from Initialize
            // is already handled.
            _Subscribe();
            return;
        }

        public void Purge()
        {
            fPubSub?.Purge();
            this.Nullify();
        }

        public dynamic Nls { get; set; }

        public string Title
        {
            get => fTitle;
            set
            {
                if (SetProperty(ref fTitle, value)) OnPropertyChanged(nameof(Title));
            }
        }

        public string Status
        {
            get => fStatus;
            set
            {
                if (SetProperty(ref fStatus, value)) OnPropertyChanged(nameof(Status));
            }
        }

        public bool IsLoading
        {
            get => fLoading;
            set
            {
                if (SetProperty(ref fLoading, value)) OnPropertyChanged(nameof(IsLoading));
            }
        }

        public ICollectionView TermSet { get; private set; }

        public ICollectionView Terms { get; private set; }

        public ICommand SelectCommand => new DelegateCommand(Select);

        public ICommand RefreshCommand => new DelegateCommand(_Refresh);

        public ICommand SelectAllCommand => new DelegateCommand(_SelectAll);

        public ICommand DeleteCommand => new DelegateCommand(_Delete);

        public ICommand MoveUpCommand => new DelegateCommand(_MoveUp);

        public ICommand MoveDownCommand => new DelegateCommand(_MoveDown);

        public ICommand DoneCommand => new DelegateCommand(_Done);

        public ICommand CancelCommand => new DelegateCommand(_Close);

        public void Initialize(TaxonomyPropertyItem item, Action close)
        {
            fClose = close;
            // _StartFetch must come first because _Refresh reads fPropertyItem.Property. Opening
            // the page asks for a cached result, while RefreshCommand passes false.
            _StartFetch(item);
            _Refresh(useCache: true);
            return;
        }

        private void _Subscribe()
        {
            fPubSub.Subscribe<TermSetFetched>(_Handle);
            return;
        }

        private void _Handle(TermSetFetched e)
        {
            // On error only Status changes; the current tree and picks stay in place.
            if (e.Error == null)
            {
                _SetUp(e.TermSet);
                IsLoading = false;
                return;
            }

            Status = e.Error.Message;
            return;
        }

        /// <summary>
        /// TargetItem is the first highlighted node in fAllTerms, so with nothing highlighted this
        /// does nothing. In multiple mode a term already picked (same Id) is only flagged, not
        /// added twice. In single mode the list is replaced: picks [A] plus select B gives [B].
        /// </summary>
        public void Select()
        {
            TaxTermItem item = TargetItem; if (item == null) return;

            if (Multiple)
            {
                TaxTermItem term = fSelectedTerms.FirstOrDefault(t => t.Id == item.Id);
                if (term == null)
                {
                    item.IsSelected2 = true;
                    fSelectedTerms.Add(item);
                    return;
                }

                term.IsSelected2 = true;
                return;
            }

            item.IsSelected2 = true;
            fSelectedTerms.Clear();
            fSelectedTerms.Add(item);
            return;
        }

        private void _Refresh()
        {
            IsLoading = true;
            _Refresh(false);
            return;
        }

        private void _SelectAll()
        {
            // Flags every picked entry so that a following Delete or move acts on all of them.
            fSelectedTerms.ForEach(t => t.IsSelected2 = true);
            return;
        }

        private void _Delete()
        {
            // Keeps the entries that are not flagged, in order; [A*, B, C*] becomes [B].
            var filtered = fSelectedTerms.Where(t => !t.IsSelected2).ToArray();
            fSelectedTerms.ReplaceRange(filtered);
            return;
        }

        private void _MoveUp()
        {
            fSelectedTerms.MoveUp(t => t.IsSelected2);
            return;
        }

        private void _MoveDown()
        {
            fSelectedTerms.MoveDown(t => t.IsSelected2);
            return;
        }

        private void _Done()
        {
            // Copies the underlying terms in list order. It must run before _Close, because _Reset
            // clears fPropertyItem and the picked list.
            fPropertyItem.SelectedTerms = fSelectedTerms.Select(t => t.Term).ToArray();
            _Close();
            return;
        }

        private void _Close()
        {
            // Clears the property item too, so the model needs Initialize again before reuse.
            _Reset();
            fClose?.Invoke();
            return;
        }

        private void _StartFetch(TaxonomyPropertyItem item)
        {
            IsLoading = true;
            // Both lists are cleared so that nodes from a previously shown property cannot be
            // matched.
            fTerms.Clear(); fAllTerms.Clear();
            fPropertyItem = item; Status = Nls.FetchTermSet;
            return;
        }

        private void _Refresh(bool useCache)
        {
            var msg = new RequestTermSet(fId, fPropertyItem.Property) { UseCache = useCache };
            fPubSub.Publish(msg);
            return;
        }

        private void _Reset()
        {
            fPropertyItem = null;
            fTerms.Clear(); fAllTerms.Clear(); fSelectedTerms.Clear();
            return;
        }

        private void _SetUp(ITaxTermSet termset)
        {
            // A null term set only sets the title and leaves the lists as they were.
            if (termset == null) { Title = Nls.NoTermsFound; return; }

            Title = string.Format(Nls.lblTermSetTitle, termset.TermSet);

            // Needed because _Create appends to fAllTerms rather than replacing it.
            fAllTerms.Clear();
            List<TaxTermItem> terms = new List<TaxTermItem>();
            foreach (var t in termset.Terms)
            {
                terms.Add(_Create(t));
            }

            fTerms.ReplaceRange(terms);

            fSelectedTerms.Clear();
            // Runs after the tree is built so that fAllTerms holds every node. Keys without a
            // matching Id are skipped, and the pick order follows ValueKeys.
            foreach (string key in fPropertyItem.ValueKeys)
            {
                TaxTermItem term = fAllTerms.FirstOrDefault(t => t.Id == key);
                if (term != null) fSelectedTerms.Add(term);
            }

            // Records the preloaded picks on the property's Terms, separate from SelectedTerms,
            // which Done sets.
            fPropertyItem.Terms = fSelectedTerms.Select(t => t.Term).ToArray();
            return;
        }

        /// <summary>
        /// Recursive and depth-first; each parent enters fAllTerms before its children, so
        /// fAllTerms is in preorder. TargetItem therefore returns the earliest highlighted node in
        /// that order.
        /// </summary>
        private TaxTermItem _Create(ITaxTerm term)
        {
            TaxTermItem item = new TaxTermItem(term);
            fAllTerms.Add(item);

            var children = term.Children;
            if (children != null && !children.IsEmpty())
            {
                foreach (var child in children)
                {
                    item.Add(_Create(child));
                }
            }

            return item;
        }

        /// <summary>
        /// False when no property item is loaded, which makes Select act as single choice.
        /// </summary>
        private bool Multiple => fPropertyItem?.Multiple ?? false;

        private TaxTermItem TargetItem => fAllTerms.FirstOrDefault(t => t.IsSelected);
    }
}
