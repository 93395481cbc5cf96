/*
 * Backs the list view's app bar. It tracks the container being listed and the current item, and
 * exposes flags that enable buttons. Most button presses become messages published on PubSub, each
 * tagged with this model's Id. Set must be called whenever the listing or current item changes,
 * because every flag is computed from the two fields and only _UpdateState tells bindings to read
 * them again. The site-actions menu is built by the factory with one shared command, and
 * OpenSiteActions refills its recent-work-set submenu.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.View.Docbase.Messages;

namespace DalveRo.SPO.View.Docbase {
    internal sealed class ObjectListAppBarModel : ViewModelBase {
        public ObjectListAppBarModel(IServices services, IObjectMenuFactory factory, SearchViewModel searchView)
            : base(services) {
            SearchView = searchView;
            Nls = L10N.Create("DocbaseAppBar");
            var delegateCommand = new DelegateCommand<string>(_Execute);
            SiteActions = factory.CreateSiteActionsMenu(delegateCommand);
        }

        protected override void _PurgeCore() {
            fContainer = null;
            base._PurgeCore();
        }

        public object Nls { get; }
        public object SearchView { get; }

        public bool WorkSetActionsVisible { get; private set; } = true;

        /// <summary>
        /// These flags read the fields on each access. A null container makes all of them false. A
        /// null current item makes CanMoveUp and CanMoveDown false, because null == false evaluates
        /// to false.
        /// </summary>
        public bool AtTopLevel => (fContainer?.IsRoot).GetValueOrDefault();
        public bool CanGotoAncestor => fContainer?.IsRoot == false;
        public bool CanLift => CanGotoAncestor && (fContainer?.IsContainer).GetValueOrDefault();
        public bool CanMoveUp => AtTopLevel && fCurrentItem?.IsFirstChild == false;
        public bool CanMoveDown => AtTopLevel && fCurrentItem?.IsLastChild == false;
        /// <summary>
        /// True only when the container has a non-null, non-empty child list.
        /// </summary>
        public bool CanSearch => fContainer?.Children?.IsEmpty() == false;

        public MenuItemCollection Ancestors { get; } = new MenuItemCollection();
        public MenuItemCollection SiteActions { get; } = new MenuItemCollection();

        public void Configure(ObjectViewSetting setting) {
            if (setting.Feature == ObjectViewFeature.Browser)
                WorkSetActionsVisible = false;
        }

        /// <summary>
        /// The container is the item's own parent when it has one; the parent argument is used only
        /// for a null or parentless item, e.g. Set(null, folder) lists folder with no current item.
        /// </summary>
        public void Set(IObjectItem item, IObjectItem parent = null) {
            var current = item?.Parent ?? parent;
            if (fContainer != current)
                fContainer = current;
            fCurrentItem = item;
            _UpdateState();
        }

        /// <summary>
        /// Only the first path's entry is touched: it is checked when isNew is false and left
        /// unchecked otherwise. An empty list checks nothing.
        /// </summary>
        public void OpenSiteActions(IEnumerable<string> filepaths, bool isNew) {
            var rws = _LoadRecentWorkSets(filepaths);
            if (!rws.Items.IsEmpty()) {
                var head = rws.Items.First();
                head.IsChecked = !isNew;
            }
        }

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand.
        /// </summary>
        ICommand OpenRecentWorkSetCommand => new DelegateCommand<string>(_OpenRecentWorkSet);

        public ICommand ShowObjectTreeCommand => new DelegateCommand(_ShowObjectTree);
        public ICommand AddSiteEntryCommand => new DelegateCommand(_AddSiteEntry);
        public ICommand SelectEntryCommand => new DelegateCommand(_SelectEntry);
        public ICommand ClearWorkSetCommand => new DelegateCommand(_ClearWorkSet);
        public ICommand MoveUpEntryCommand => new DelegateCommand(_MoveUpEntry);
        public ICommand MoveDownEntryCommand => new DelegateCommand(_MoveDownEntry);

        public ICommand LoadAncestorsCommand => new DelegateCommand(_LoadAncestors);
        public ICommand GotoParentCommand => new DelegateCommand(_GotoParent);
        public ICommand RefreshCommand => new DelegateCommand(_Refresh);

        void _OpenRecentWorkSet(string filepath) {
            PubSub.Publish(new RequestSiteAction(Id, "OpenRecentWorkSet") { PayLoad = filepath });
        }

        void _ShowObjectTree() {
            PubSub.Publish(new ShowObjectTree(Id));
        }

        void _AddSiteEntry() {
            PubSub.Publish(new RequestSelectEntry(Id) { SiteOnly = true });
            base.CommandExecuted = true;
        }

        void _SelectEntry() {
            PubSub.Publish(new RequestSelectEntry(Id));
            base.CommandExecuted = true;
        }

        void _ClearWorkSet() {
            PubSub.Publish(new ClearWorkSet(Id));
        }

        void _MoveUpEntry() {
            fCurrentItem.MoveUp();
            _UpdateState();
            base.CommandExecuted = true;
        }

        void _MoveDownEntry() {
            fCurrentItem.MoveDown();
            _UpdateState();
            base.CommandExecuted = true;
        }

        void _GotoAncestor(CmsId cid) {
            // With a current item, the search starts above it; without one, the container itself
            // may match the id.
            var target = fCurrentItem != null ? fCurrentItem.FindAncestor(cid) : fContainer.FindSelfOrAncestor(cid);
            if (target != null)
                PubSub.Publish(new GotoAncestor(Id, target));
            // CommandExecuted is set even when no ancestor matches and nothing is published.
            base.CommandExecuted = true;
        }

        void _GotoParent() {
            // Targets the container itself, not the container's parent, and publishes without a
            // null check.
            var target = fContainer;
            PubSub.Publish(new GotoAncestor(Id, target));
            base.CommandExecuted = true;
        }

        void _Refresh() {
            var current = fContainer;
            if (current != null) {
                PubSub.Publish(new Refresh(Id, current));
                base.CommandExecuted = true;
            }
        }

        /// <summary>
        /// Shared by every site-actions menu item; the command parameter is the action name.
        /// </summary>
        void _Execute(string action) {
            PubSub.Publish(new RequestSiteAction(Id, action));
        }

        MenuItemViewModel _LoadRecentWorkSets(IEnumerable<string> filepaths) {
            // The site-actions menu must already hold an item keyed "OpenRecentWorkSet", as the
            // result is used without a null check. Its old entries are cleared even when filepaths
            // is empty.
            var mnuRecent = SiteActions.FirstOrDefault(mi => mi?.Key == "OpenRecentWorkSet");
            mnuRecent.IsVisible = !filepaths.IsEmpty();
            mnuRecent.Items?.Clear();
            if (mnuRecent.IsVisible) {
                filepaths.ForEach(fp => {
                    var mvm = new MenuItemViewModel(fp, OpenRecentWorkSetCommand);
                    // Labels each entry with the bare file name, e.g. sets/Alpha.ws shows as
                    // Alpha, while the full path is passed to the entry.
                    mvm.Name = Path.GetFileNameWithoutExtension(fp);
                    mvm.IsEnabled = true;
                    mnuRecent.Add(mvm);
                });
            }
            return mnuRecent;
        }

        /// <summary>
        /// Walks from the container up through Parent and pushes each container node onto a stack,
        /// so the menu lists root first. For example, container C under B under root A yields A, B,
        /// C, with C included. At the root the menu is emptied.
        /// </summary>
        void _LoadAncestors() {
            var command = new DelegateCommand<CmsId>(_GotoAncestor);
            var ancestors = new Stack<MenuItemViewModel>();
            if (CanGotoAncestor) {
                var parent = fContainer;
                while (parent != null) {
                    if (parent.IsContainer) {
                        var mvm = new MenuItemViewModel(parent.Id, command);
                        mvm.Name = parent.Name;
                        mvm.IsEnabled = true;
                        ancestors.Push(mvm);
                    }
                    parent = parent.Parent;
                }
            }
            Ancestors.ReplaceRange(ancestors);
        }

        /// <summary>
        /// Every flag depends on fContainer or fCurrentItem, so all six are raised together after
        /// any change to them.
        /// </summary>
        void _UpdateState() {
            OnPropertyChanged(nameof(AtTopLevel));
            OnPropertyChanged(nameof(CanGotoAncestor));
            OnPropertyChanged(nameof(CanLift));
            OnPropertyChanged(nameof(CanMoveUp));
            OnPropertyChanged(nameof(CanMoveDown));
            OnPropertyChanged(nameof(CanSearch));
        }

        IObjectItem fContainer;
        IObjectItem fCurrentItem;
    }
}
