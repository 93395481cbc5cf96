/*
 * Backs the app bar above the object tree. It keeps the currently selected tree item, works out
 * which bar actions are allowed for it, and turns each command into a message published on PubSub
 * with this model's Id. Set must be given the current item before the item-bound commands run:
 * lift, move, parent and ancestor navigation read fCurrentItem without a null check and rely on
 * the Can... flags to keep them disabled. The model also rebuilds two menus on request: recent
 * work sets under the site actions menu, and the container ancestors of the current item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Docbase.Messages;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// View model whose state hangs on one current tree item. Messages it publishes all carry its
    /// Id as sender.
    /// </summary>
    internal sealed class ObjectTreeAppBarModel : ViewModelBase
    {
        #region Fields

        // State:
        private IObjectItem fCurrentItem;

        #endregion
        #region Constructor

        /// <summary>
        /// The site actions menu is built once. Every one of its entries shares one command that
        /// publishes the entry's action string through _Execute.
        /// </summary>
        public ObjectTreeAppBarModel(IServices services, IObjectMenuFactory factory)
            : base(services)
        {
            _Initialize();

            var command = new DelegateCommand<string>(_Execute);

            SiteActions = factory.CreateSiteActionsMenu(command);
        }

        #endregion
        #region Public Overrides

        /// <summary>
        /// Drops the current item before the base purge runs, so the flags read false after
        /// purging.
        /// </summary>
        protected override void _PurgeCore()
        {
            fCurrentItem = null;

            base._PurgeCore();
        }

        #endregion
        #region ViewModel

        // Resources:
        public dynamic Nls { get; private set; }
        public dynamic Icons { get; private set; }

        // State:
        public Boolean IsEnabled => fCurrentItem != null;
        public Boolean AtTopLevel => fCurrentItem != null ? fCurrentItem.IsTop : false;
        public Boolean CanGotoAncestor => fCurrentItem != null ? !fCurrentItem.IsTop : false;
        /// <summary>
        /// Lifting needs an item below top level that is also a container. A top-level item or a
        /// leaf yields false.
        /// </summary>
        public Boolean CanLift => CanGotoAncestor ? fCurrentItem?.IsContainer ?? false : false;
        /// <summary>
        /// Reordering is offered only among top-level entries. The item must not already be first
        /// (for up) or last (for down).
        /// </summary>
        public Boolean CanMoveUp => AtTopLevel ? !fCurrentItem.IsFirstChild : false;
        public Boolean CanMoveDown => AtTopLevel ? !fCurrentItem.IsLastChild : false;

        // Site:
        public MenuItemCollection SiteActions { get; }

        // Commands:
        private ICommand OpenRecentWorkSetCommand => new DelegateCommand<string>(_OpenRecentWorkSet);
        /// <summary>
        /// Each read of these properties builds a new DelegateCommand instance.
        /// </summary>
        public ICommand ShowObjectListCommand => new DelegateCommand(_ShowObjectList);
        public ICommand AddSiteEntryCommand => new DelegateCommand(_AddSiteEntry);
        public ICommand SelectEntryCommand => new DelegateCommand(_SelectEntry);
        public ICommand ClearWorkSetCommand => new DelegateCommand(_ClearWorkSet);
        public ICommand LiftAsEntryCommand => new DelegateCommand(_LiftAsEntry);
        public ICommand MoveUpEntryCommand => new DelegateCommand(_MoveUpEntry);
        public ICommand MoveDownEntryCommand => new DelegateCommand(_MoveDownEntry);
        public ICommand LoadAncestorsCommand => new DelegateCommand(_LoadAncestors);
        public ICommand GotoParentCommand => new DelegateCommand(_GotoParent);
        public ICommand CollapseAllCommand => new DelegateCommand(_CollapseAll);
        public ICommand RefreshCommand => new DelegateCommand(_Refresh);
        /// <summary>
        /// The recent work set's path travels as the message payload, unlike plain site actions,
        /// which send only the action name.
        /// </summary>
        private void _OpenRecentWorkSet(String filepath) =>
            PubSub.Publish(new RequestSiteAction(Id, "OpenRecentWorkSet") {PayLoad = filepath});
        private void _ShowObjectList() =>
            PubSub.Publish(new ShowObjectList(Id));
        /// <summary>
        /// Clearing the work set can change the current item's flags, so bindings are told to
        /// re-read them.
        /// </summary>
        private void _ClearWorkSet()
        {
            PubSub.Publish(new ClearWorkSet(Id));

            _UpdateState();
        }
        private void _AddSiteEntry()
        {
            PubSub.Publish(new RequestSelectEntry(Id) {SiteOnly = true});

            CommandExecuted = true;
        }
        private void _SelectEntry()
        {
            PubSub.Publish(new RequestSelectEntry(Id));

            CommandExecuted = true;
        }
        /// <summary>
        /// Sends both the object's Id and the entry Id read from its Entry data, which is null if
        /// the item has no such value.
        /// </summary>
        private void _LiftAsEntry()
        {
            var objectId = fCurrentItem.Id;
            var entityId = CurrentEntryId;

            PubSub.Publish(new LiftAsEntry(Id, objectId, entityId));

            CommandExecuted = true;
        }
        /// <summary>
        /// The tree item reorders itself. The flags are re-raised afterwards because the item may
        /// now be first or last among its siblings.
        /// </summary>
        private void _MoveUpEntry()
        {
            fCurrentItem.MoveUp();
            _UpdateState();

            CommandExecuted = true;
        }
        private void _MoveDownEntry()
        {
            fCurrentItem.MoveDown();
            _UpdateState();

            CommandExecuted = true;
        }
        /// <summary>
        /// cid comes from the ancestor menu item that was clicked (see _LoadAncestors) and is
        /// resolved against the current item's chain.
        /// </summary>
        private void _GotoAncestor(CmsId cid)
        {
            var item = fCurrentItem.FindAncestor(cid);

            PubSub.Publish(new GotoAncestor(Id, item));

            CommandExecuted = true;
        }
        private void _GotoParent()
        {
            var item = fCurrentItem.Parent;

            PubSub.Publish(new GotoAncestor(Id, item));

            CommandExecuted = true;
        }
        private void _CollapseAll()
        {
            PubSub.Publish(new CollapseAll(Id));

            CommandExecuted = true;
        }
        /// <summary>
        /// Refreshes the parent of the current item, so a top-level item without a parent, or no
        /// item at all, publishes nothing.
        /// </summary>
        private void _Refresh()
        {
            var item = fCurrentItem?.Parent;

            if (item != null)
            {
                PubSub.Publish(new Refresh(Id, item));

                CommandExecuted = true;
            }
        }
        private void _Execute(String action) =>
            PubSub.Publish(new RequestSiteAction(Id, action));

        #endregion
        #region Menu

        public MenuItemCollection Ancestors { get; } = new MenuItemCollection();

        /// <summary>
        /// Reference comparison skips redundant notifications when the same item is selected again.
        /// </summary>
        public void Set(IObjectItem item)
        {
            if (fCurrentItem != item)
            {
                fCurrentItem = item;

                _UpdateState();
            }
        }
        /// <summary>
        /// Unless the work set is new, the first recent entry is ticked, so the topmost path is
        /// shown as the open one.
        /// </summary>
        public void OpenSiteActions(IEnumerable<String> filepaths, Boolean isNew)
        {
            var mnuRecent = _LoadRecentWorkSets(filepaths);

            if (!mnuRecent.Items.IsEmpty())
            {
                mnuRecent.Items.First().IsChecked = !isNew;
            }
        }

        #endregion




        #region Initialization

        private void _Initialize()
        {
            _InitializeNls();
            _InitializeIcons();
        }
        private void _InitializeNls()
        {
            Nls = L10N.Create("DocbaseAppBar");
        }
        private void _InitializeIcons()
        {
            Icons = _CreateAppImages("CollapseAll");
        }

        #endregion

        #region Supporting Members

        /// <summary>
        /// Assumes the site actions menu holds an entry keyed "OpenRecentWorkSet", because the
        /// result is used without a null check. The entry is hidden when no paths are given, and
        /// its old children are always cleared first.
        /// </summary>
        private MenuItemViewModel _LoadRecentWorkSets(IEnumerable<String> filepaths)
        {
            var mnuRecent = SiteActions.FirstOrDefault(mi => mi?.Key ==  "OpenRecentWorkSet");

            mnuRecent.IsVisible = !filepaths.IsEmpty();

            mnuRecent.Items?.Clear();

            if (mnuRecent.IsVisible)
            {
                filepaths.ForEach(fp=>
                {
                    // Each item gets its path as its first argument, and OpenRecentWorkSetCommand
                    // takes a string path. A path ending in Alpha.ws is shown as "Alpha".
                    var menuItem = new MenuItemViewModel(fp, OpenRecentWorkSetCommand)
                    {
                        Name      = Path.GetFileNameWithoutExtension(fp),
                        IsEnabled = true
                    };

                    mnuRecent.Add(menuItem);
                });

            }

            return mnuRecent;
        }
        /// <summary>
        /// Walks from the parent up to the root and keeps only containers. The stack reverses the
        /// walk: for folder F inside library L inside site W, it pushes F, L, W and lists them as
        /// W, L, F, outermost first. When navigation is not allowed the menu is replaced with an
        /// empty stack.
        /// </summary>
        private void _LoadAncestors()
        {
            var command = new DelegateCommand<CmsId>(_GotoAncestor);

            var stack = new Stack<MenuItemViewModel>();

            if (CanGotoAncestor)
            {
                for (var item = fCurrentItem?.Parent; item != null; item = item.Parent)
                {
                    if (item.IsContainer)
                    {
                        var menuItem = new MenuItemViewModel(item.Id, command)
                        {
                            Name      = item.Name,
                            IsEnabled = true
                        };

                        stack.Push(menuItem);
                    }
                }
            }

            Ancestors.ReplaceRange(stack);
        }
        /// <summary>
        /// Raises every flag derived from fCurrentItem. All of them are computed properties with no
        /// backing field, so this is the only way bindings learn that they changed.
        /// </summary>
        private void _UpdateState()
        {
            OnPropertyChanged(nameof(IsEnabled));

            OnPropertyChanged(nameof(AtTopLevel));
            OnPropertyChanged(nameof(CanLift));
            OnPropertyChanged(nameof(CanMoveUp));
            OnPropertyChanged(nameof(CanMoveDown));
            OnPropertyChanged(nameof(CanGotoAncestor));
        }

        #endregion

        #region Supporting Members

        private String CurrentEntryId => fCurrentItem?.Entry["EntryId"];

        #endregion
    }
}
