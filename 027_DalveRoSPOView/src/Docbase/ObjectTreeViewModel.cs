/*
 * Keeps a tree of CMS objects grouped by work-set entries, tracks the selected and context items,
 * and reacts to bus messages by adding, syncing, invalidating or removing tree children. Messages
 * reach it through typed subscriptions registered at construction or through Dispatch, which picks
 * a _Handle overload by the message's runtime type. Most tree changes go through _Walk, which
 * hands each non-dummy item to a visitor such as an updater, selector or deleter. Selection
 * changes flow through _SetSelection, which in master mode republishes context and selection to
 * other views and otherwise updates the app bar. A pending selection records a child to select
 * once its parent container has finished reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.View.Docbase.Messages;
using DalveRo.Log;

#nullable enable
namespace DalveRo.SPO.View.Docbase
{
    /// <summary>
    /// Acts as a drag source by forwarding to the ObjectItemDragSource. Purging releases the menu,
    /// drag source, app bar and root.
    /// </summary>
    internal sealed class ObjectTreeViewModel : ViewModelBase, Kit.Wpf.Mvvm.IDragSource
    {
        private ObjectViewMenu? fMenu;
        private ObjectItemDragSource? fDragSource;
        private IObjectItem? fRoot;
        private ObjectTreeAppBarModel? fAppBar;
        private ObjectTreeState? fState;
        private IObjectItem? fSelectedItem;
        private IObjectItem? fContextItem;
        /// <summary>
        /// Set when a child must be selected inside a container that is busy or being refreshed.
        /// _ValidatePendingSelection drops it once the selection leaves that container, and
        /// _FlushPendingSelection uses it after ContainerUpdated.
        /// </summary>
        private PendingSelection? fPendingSelection;

        /// <summary>
        /// Localized strings, created in _Initialize. Being dynamic, members such as EntryNotFound
        /// are resolved at runtime.
        /// </summary>
        public dynamic? Nls { get; private set; }
        public object? AppBar { get { return fAppBar; } }
        public object? Menu { get { return fMenu; } }

        public IObjectItem? Root
        {
            get { return fRoot; }
            set { if (SetProperty(ref fRoot, value)) { OnPropertyChanged(nameof(Root)); } }
        }

        public IObjectItem? SelectedItem
        {
            get { return fSelectedItem; }
            set
            {
                // Reassigning the same item does nothing, so the notifications below fire only on
                // a real change.
                if (fSelectedItem == value) { return; }

                // After a purge the tree is released, so later selections are ignored.
                if (IsPurged) { return; }

                // The order matters: the item is stored first, then command state and the pending
                // selection are checked against the new item, and only then are listeners told.
                _SetSelection(value);
                _UpdateCommandState();
                _ValidatePendingSelection();
                _NotifySelectionUpdated();

                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public IObjectItem? ContextItem
        {
            get { return fContextItem; }
            // When nothing is selected yet, the context item also becomes the selection and goes
            // through the full SelectedItem path.
            set { if (SetProperty(ref fContextItem, value)) { if (fSelectedItem == null) { SelectedItem = fContextItem; } OnPropertyChanged(nameof(ContextItem)); } }
        }

        /// <summary>
        /// Each read creates a new command. Recycle and Delete both go through _Delete; for an item
        /// without its own EntryId, the name ends up in the default branch of _Handle(string).
        /// </summary>
        public ICommand RecycleCommand { get { return new Kit.Wpf.Commands.DelegateCommand(() => _Delete("Recycle")); } }
        public ICommand DeleteCommand { get { return new Kit.Wpf.Commands.DelegateCommand(() => _Delete("Delete")); } }
        public ICommand DefaultActionCommand { get { return new Kit.Wpf.Commands.DelegateCommand(_ExecuteDefaultAction); } }
        /// <summary>
        /// Executing it publishes a FetchActions request for the context item.
        /// </summary>
        public ICommand FetchActionsCommand { get { return new Kit.Wpf.Commands.DelegateCommand(() => _CanFetchActions()); } }

        public string WorkSetId { get; }

        public ObjectTreeState? State
        {
            // Snapshots the expansion and the selection. Each expanded top-level branch is
            // collected with a fresh path stack, and the selection is stored by chronicle id. The
            // result is null when the root has no children.
            get
            {
                if (IsEmpty) { return null; }

                var state = new ObjectTreeState();

                foreach (var branch in fRoot!.Children!.Where(child => child.IsExpanded))
                {
                    state.CollectState(branch, new Stack<string>());
                }

                state.SelectedId = fSelectedItem?.ChronicleId;

                return state;
            }

            // Only the first assigned state is kept and later ones are ignored, so ApplyState
            // replays the state that was set first.
            set { if (fState == null) { fState = value!; } }
        }

        public bool IsEmpty { get { return fRoot!.Children.IsEmpty(); } }

        public bool AppBarVisible { get; private set; } = true;

        /// <summary>
        /// Localized strings and the menu handler are set up before the view subscribes to the bus.
        /// </summary>
        public ObjectTreeViewModel(IServices services, ObjectViewMenu menu, ObjectItemDragSource dragSource, IObjectItem root, ObjectTreeAppBarModel appbar)
            : base(services)
        {
            WorkSetId = Domain.Constants.WorkSetId;
            fMenu = menu;
            fDragSource = dragSource;
            fRoot = root;
            fAppBar = appbar;

            _Initialize();
            _Subscribe();
        }

        protected override void _PurgeCore()
        {
            // The base purge runs first, then the owned helpers are purged and released. IsPurged
            // then makes SelectedItem and _SetSelection ignore later calls.
            base._PurgeCore();

            fMenu?.Purge();
            fDragSource?.Purge();
            fAppBar?.Purge();

            (fRoot as Kit.IPurgeable)?.Purge();

            fAppBar = null!;
            fMenu = null!;
            fDragSource = null;
            fRoot = null;
        }

        // IDragSource
        public bool CanDrag(object data) { return fDragSource?.CanDrag(data) ?? false; }
        /// <summary>
        /// Passes the selected item's entry id along with the data, so a selection is required
        /// here.
        /// </summary>
        public object? StartDrag(object data) { var entryId = fSelectedItem!.Entry?["EntryId"]; return fDragSource?.StartDrag(entryId, data); }
        public void EndDrag() { fDragSource?.EndDrag(); }

        // methods
        public void Configure(ObjectViewSetting? setting)
        {
            // Browser mode hides the app bar, disables dragging, blocks delete and the default
            // action, and marks fetched actions read-only. ParentChild sync makes this tree the
            // master that broadcasts its selection. The setting must not be null.
            IsBrowser = setting!.Feature == ObjectViewFeature.Browser;
            IsMaster = setting.SyncMode == ObjectViewSyncMode.ParentChild;
            fRoot!.ContainerOnlyChildren = setting.TreeItemMode == ObjectViewItemMode.ContainerOnly;

            AppBarVisible = !IsBrowser;
            fDragSource!.IsEnabled = !IsBrowser;
        }

        public void NotifyContextChanged()
        {
            var item = fSelectedItem;

            // With no selection the root is sent in place of an item, so listeners still get a
            // context.
            if (item == null) { PubSub!.Publish(new ContextChanged(Id, null, fRoot)); }
            else { PubSub!.Publish(new ContextChanged(Id, item)); }
        }

        public WorkSetData? QueryWorkSet(string entryId)
        {
            // Answers only for the work set that holds the given entry id. The result lists every
            // entry id and the CMS object behind each top-level child, read from that child's
            // fCmsObj field.
            var entryIds = EntryIds;

            if (entryIds.Contains(entryId))
            {
                var objs = fRoot!.Children?.Select(c => c.GetField<ICmsObject>("fCmsObj")).ToArray();
                return new WorkSetData() { Id = WorkSetId, EntryIds = entryIds, Objects = objs! };
            }
            else { return null; }
        }

        public void ApplyState()
        {
            // The stored state is given a callback that walks the whole tree with a visitor. A
            // returned item becomes the selection through the full SelectedItem setter.
            var selection = fState?.ApplyState(fRoot!, visitor => _Walk(fRoot!, visitor));

            if (selection != null) { SelectedItem = selection; }
        }

        private void _Delete(string action)
        {
            if (fSelectedItem == null || IsBrowser) { return; }

            // When the selected item carries its own EntryId, the whole entry is removed.
            // Otherwise the action name is routed to _Handle(string). CommandExecuted is set in
            // both cases.
            var entryId = fSelectedItem["EntryId"];

            if (action == "DeleteEntry" || entryId != null)
            {
                _RemoveEntry(entryId!);
            }
            else if (entryId == null)
            {
                _Handle(action);
            }

            CommandExecuted = true;
        }

        private void _ExecuteDefaultAction()
        {
            // A null or busy selection does nothing. Only documents outside browser mode are
            // opened, through _EditOrView.
            if (fSelectedItem?.IsBusy ?? true) { return; }

            if (!IsBrowser && fSelectedItem.IsDocument) { _EditOrView(); }
        }

        private bool _CanFetchActions()
        {
            var id = fContextItem?.Id;
            var parentId = fContextItem?.Parent?.Id;
            var entryId = fContextItem?.Entry?["EntryId"];

            if (id == null) { return false; }

            // Succeeded is read right after Publish returns, so only a value set by a handler
            // during Publish counts. Without a context item the result is false.
            var fetch = new FetchActions(Id, id, parentId, entryId) { IsBusy = fContextItem?.IsBusy ?? false, IsBrowser = IsBrowser, IsReadOnly = IsBrowser };
            PubSub!.Publish(fetch);

            return fetch.Succeeded;
        }

        public void Dispatch(object m)
        {
            // The dynamic cast makes overload resolution happen at runtime on the message's real
            // type. This reaches overloads that have no bus subscription, such as EntryFetched or
            // ZoomIn; a type with no matching overload fails at runtime.
            _Handle((dynamic)m);
        }

        private void _Handle(EntryFetched e)
        {
            // The new entry is appended as the last root child and selected, then a sync is
            // requested.
            fRoot!.AddChild(e.Container, new { EntryId = e.EntryId });
            _SetSelection(fRoot.Children!.Last());
            PubSub!.Publish(new RequestSync(Id));
        }

        private void _Handle(RequestSelectEntry e)
        {
            // Selects the first entry of the work set, if there is one.
            var entryId = EntryIds?.FirstOrDefault();

            if (entryId != null)
            {
                PubSub!.Publish(new SelectEntry(e, WorkSetId, entryId) { SiteOnly = e.SiteOnly });
            }
        }

        private void _Handle(WorkSetCleared e)
        {
            // Removes the root's children with no filter, then saves the work set.
            fRoot!.RemoveChildren(null);
            _SaveWorkSet(e);
        }

        private void _Handle(WorkSetFetched e)
        {
            // Adds the fetched items in order and selects the first child. A sync is requested
            // even when nothing was added.
            e.Data.Items.ForEach((dynamic item) => fRoot!.AddChild(item.Object, new { EntryId = item.EntryId }));
            var first = fRoot!.Children!.FirstOrDefault();
            if (first != null) { _SetSelection(first); }
            PubSub!.Publish(new RequestSync(Id));
        }

        private void _Handle(EntriesDeleted e)
        {
            // Removes every child whose EntryId is in the deleted list, then selects the hint that
            // _RemoveEntry chose before the deletion.
            fRoot!.RemoveChildren(item => e.EntryIds.Any(eid => eid == item["EntryId"]));
            fRoot.SelectChild(e.NextHint);
            _SaveWorkSet(e);
        }

        private void _Handle(RootWebEntryLoaded e)
        {
            // After the root web loads, the stored expansion state is replayed. If that selected
            // nothing, the first child is selected.
            fRoot!.AddChild(e.Root, new { EntryId = e.EntryId });
            ApplyState();
            _EnsureSelection();
        }

        private void _Handle(RequestSiteAction e)
        {
            _NotifySiteAction(e.Action, e.PayLoad);
        }

        private void _Handle(RequestExecuteAction e)
        {
            var cmd = e.Command;
            // Stamps the command with this tree's work set before forwarding it.
            cmd.WorkSetId = WorkSetId;
            PubSub!.Publish(cmd);
        }

        private void _Handle(PurgeWorkSet e)
        {
            // Purges meant for other work sets are ignored.
            if (e.WorkSetId == WorkSetId)
            {
                fRoot!.RemoveChildren(null);
                Memory.Collect();
            }
        }

        private void _Handle(RecentWorkSetsFetched e)
        {
            fAppBar!.OpenSiteActions(e.FilePaths, e.IsNew);
        }

        private void _Subscribe()
        {
            // Message types not listed here, such as ContextChanged, ZoomIn or EntryFetched, reach
            // their handlers only through Dispatch.
            PubSub!.Subscribe<EntryAdded>(_Handle)
                .Subscribe<EntryLoaded>(_Handle)
                .Subscribe<WebUpdated>(_Handle)
                .Subscribe<ContainerUpdated>(_Handle)
                .Subscribe<ObjectsUpdated>(_Handle)
                .Subscribe<ObjectsAdded>(_Handle)
                .Subscribe<SomeObjectsAdded>(_Handle)
                .Subscribe<ObjectFetchFailed>(_Handle)
                .Subscribe<ObjectsDeleted>(_Handle)
                .Subscribe<ActionsFetched>(_Handle)
                .Subscribe<SaveUserData>(_Handle)
                .Subscribe<ActionsFetched>(_Handle)
                .Subscribe<RefreshContainer>(_Handle)
                .Subscribe<InvalidateContainer>(_Handle)
                .Subscribe<InvalidateContainers>(_Handle)
                .Subscribe<SelectionRequested>(_Handle)
                .Subscribe<ActionDone>(_Handle)
                .Subscribe<WorkDone>(_Handle)
                .Subscribe<Dump>(_Handle);
        }

        private void _Handle(EntryAdded e)
        {
            _SaveWorkSet(e);
        }

        private void _Handle(EntryLoaded e)
        {
            // Loads for other work sets are ignored. A matching load adds the entry, then
            // publishes RequestSync followed by WorkSetLoaded.
            if (e.WorkSetId == WorkSetId)
            {
                fRoot!.AddChild(e.Container, new { EntryId = e.EntryId });
                PubSub!.Publish(new RequestSync(Id)).Publish(new WorkSetLoaded(Id));
            }
        }

        private void _Handle(WebUpdated e)
        {
            // Walks the whole tree so the updater can match items against the sync result, then
            // syncs the matched containers.
            var updater = new ObjectTreeUpdater(((UpdatedMessage)e).SyncResult, _SyncChild);
            _Walk(fRoot!, updater);
            updater.SyncContainers();
            PubSub!.Publish(new RequestSync(e));
        }

        private void _Handle(ContainerUpdated e)
        {
            // Only updates for containers this tree asked for are handled. Each step is timed and
            // logged. The pending selection is flushed after the container update so that its
            // target child exists by then.
            if (!fRoot!.IsSenderOf(e)) { return; }

            Timer timer;

            using (timer = new Timer(0)) { _UpdateContainer(((UpdatedMessage)e).SyncResult); }
            Logger.Info("_Handle(ContainerUpdated e)-_UpdateContainer-" + timer.DurationDisplay);

            using (timer = new Timer(0)) { _FlushPendingSelection(); }
            Logger.Info("_Handle(ContainerUpdated e)-_FlushPendingSelection-" + timer.DurationDisplay);

            using (timer = new Timer(0)) { PubSub!.Publish(new RequestSync(e)); }
            Logger.Info("_Handle(ContainerUpdated e)-RequestSync-" + timer.DurationDisplay);
        }

        private void _Handle(ObjectsUpdated e)
        {
            var updater = new ObjectTreeUpdater(e.SyncResult, _SyncChild);
            _Walk(fRoot!, updater);
        }

        private void _Handle(ObjectsAdded e)
        {
            _InsertChildren(e.SyncResult);
        }

        private void _Handle(SomeObjectsAdded e)
        {
            // Same walk as for ObjectsAdded, but children are added only to containers that are
            // already loaded.
            var updater = new ObjectTreeUpdater(e.SyncResult, _SyncChild);
            _Walk(fRoot!, updater);
            updater.AddOrUpdateChildrenIfLoaded();
        }

        private void _Handle(ObjectFetchFailed e)
        {
            // The selector stops work on each item named by the failure and marks it with true.
            // The items in Results are then recovered: a top-level item recovers itself, and a
            // deeper one refreshes its parent.
            var selector = new ObjectTreeSelector(item => { if (e.Has(item.Id)) { item.StopWork(); return true; } else { return null; } });
            _Walk(fRoot!, selector);
            selector.Results.ForEach(item => _Recover(item));
        }

        private void _Handle(ObjectsDeleted e)
        {
            var deleter = new ObjectTreeDeleter(e.ObjectIds, e.ParentId);
            _Walk(fRoot!, deleter);
        }

        private void _Handle(ActionsFetched e)
        {
            // Only answers to this tree's own requests update the menu.
            if (_FromSelf(e)) { fMenu!.Update(e.BaseType, e.Actions, e.IsBusy, e.QueryPlans); }
        }

        private void _Handle(string action)
        {
            // Menu action names arrive here. Refresh and Collapse act locally on the selection,
            // DeleteEntry goes through _Delete, ViewClipboard runs as a site action, and any other
            // name becomes an ExecuteAction for the selected item.
            switch (action)
            {
                case "Refresh":
                    fSelectedItem?.Refresh(true);
                    break;
                case "Collapse":
                    fSelectedItem?.CollapseAll();
                    break;
                case "DeleteEntry":
                    _Delete(action);
                    break;
                case "ViewClipboard":
                    _NotifySiteAction(action);
                    break;
                default:
                    _NotifyAction(action);
                    break;
            }
        }

        private void _Handle(RefreshContainer e)
        {
            // Acts only when the refreshed container is the current selection. The container is
            // reloaded, and the child to select is remembered until its ContainerUpdated arrives.
            if (!_FromSelf(e)) { return; }

            if (fSelectedItem?.Id != e.ContainerId) { return; }

            fSelectedItem!.Refresh(true);
            fPendingSelection = PendingSelection.Create(e.ContainerId, e.TargetChildIds);
        }

        private void _Handle(InvalidateContainer e)
        {
            var containers = new List<IObjectItem>();

            // An item is invalidated when its chronicle id matches the container or it lies under
            // the old URL. Returning false keeps the walk out of its subtree. On a move,
            // descendants are first rebased from the old URL to the new one.
            _InvalidateContainers(e, containers, item =>
            {
                var matched = item.ChronicleId.MatchGuid(e.ContainerId);
                var descendant = item.IsDescendantOf(e.OldRelUrl);

                if (matched || descendant)
                {
                    containers.Add(item);
                    item.StopWork();

                    if (descendant && e.IsMoved) { item.Rebase(e.OldRelUrl, e.NewRelUrl); }

                    return false;
                }

                return null;
            });
        }

        private void _Handle(InvalidateContainers e)
        {
            var containers = new List<IObjectItem>();

            // Items are matched by server-relative URL. Afterwards a list container reload is
            // requested, carrying the selected item's id.
            _InvalidateContainers(e, containers, item =>
            {
                if (e.Has(item.ServerRelativeUrl))
                {
                    containers.Add(item);
                    item.StopWork();
                    return false;
                }

                return null;
            });

            PubSub!.Publish(new LoadListContainer(Id) { TreeSelection = fSelectedItem?.Id });
        }

        private void _Handle(SelectionRequested e)
        {
            if (!_FromSelf(e)) { return; }

            var item = fSelectedItem;

            if (item == null) { return; }

            // If the selected container is busy, the child is stored as pending. Otherwise the
            // container is deselected and the child is selected directly.
            if (item.IsBusy)
            {
                fPendingSelection = PendingSelection.Create(item.Id, new[] { e.ChronicleId });
                return;
            }

            item.IsSelected = false;
            item.SelectChild(e.ChronicleId);
        }

        private void _Handle(ActionDone e)
        {
            if (!_FromSelf(e)) { return; }

            var action = e.Action;

            // Actions that open something or start a search do not count as executed commands;
            // every other action sets CommandExecuted.
            if (action == "CreateDocument" || action == "Edit" || action == "View" || action == "Export" || action == "StartSearch" || action == "RunSearchPlan") { return; }

            CommandExecuted = true;
        }

        private void _Handle(WorkDone e)
        {
            // The lambda returns null for every item, so the walk covers the whole tree.
            _Walk(fRoot!, new ObjectTreeSelector(item => { if (e.ChronicleIds.Contains(item.ChronicleId)) { item.StopWork(); } return null; }));
        }

        private void _Handle(SaveUserData e)
        {
            _SaveWorkSet(e);
        }

        private void _Handle(Dump e)
        {
            Logger.SplitLine('-', 80, 1);
            Logger.Info(ObjectItem.Dump());
            Logger.SplitLine('-', 80, 1);
        }

        private void _Handle(ContextChanged e)
        {
            // Only selections coming from other views are mirrored here.
            if (!_FromSelf(e)) { _SetSelection(e.Selection); }
        }

        private void _Handle(ProcessTree e)
        {
            _Walk(fRoot!, new ObjectItemVisitor(e.Action));
        }

        private void _Handle(GotoAncestor e)
        {
            _SetSelection(e.Item);
            NotifyContextChanged();
        }

        private void _Handle(CollapseAll e)
        {
            // Collapses every reachable item, then republishes the context.
            _Walk(fRoot!, new ObjectItemVisitor(item => item.IsExpanded = false));
            NotifyContextChanged();
        }

        private void _Handle(ZoomIn e)
        {
            var item = e.Item;
            _SetSelection(e.Item);

            // Items that are not loaded yet are refreshed with false, whereas the explicit Refresh
            // handlers pass true.
            if (!item.IsLoaded) { item.Refresh(false); }
        }

        private void _Handle(Refresh e)
        {
            e.Item.Refresh(true);
        }

        protected override bool _IsSenderOfCore(Message m)
        {
            // A message counts as sent by this view if either the root or the app bar sent it.
            return fRoot!.IsSenderOf(m) || fAppBar!.IsSenderOf(m);
        }

        private void _Initialize()
        {
            Nls = L10N.Create("ObjectTree");
            fMenu!.SetHandler(_Handle);
        }

        private bool IsBrowser { get; set; }
        private bool IsMaster { get; set; }
        private bool ContainerOnly { get; set; }

        /// <summary>
        /// One EntryId for each top-level child, in order. The list is empty when the root has no
        /// children list.
        /// </summary>
        private IEnumerable<string> EntryIds { get { return fRoot!.Children?.Select(c => c["EntryId"]).ToArray() ?? Array.Empty<string>(); } }

        private void _SaveWorkSet(Message src)
        {
            PubSub!.Publish(new SaveWorkSet(src, WorkSetId, EntryIds));
        }

        private static void _Walk(IObjectItem item, IObjectItemVisitor visitor)
        {
            // Depth-first and pre-order. Dummy items and their subtrees are skipped, and a visitor
            // result of false prunes the item's children, while true or null let the walk
            // continue.
            if (item.IsDummy) { return; }

            var visitResult = visitor.Visit(item);

            if (visitResult == false) { return; }

            // The children are copied first, so changes a visitor makes to the collection do not
            // affect this iteration.
            var children = item.Children?.ToArray();

            if (children == null) { return; }

            children.ForEach(child => _Walk(child, visitor));
        }

        private void _UpdateContainer(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result, _SyncChild);

            _Walk(fRoot!, updater);
            updater.SyncContainers();
        }

        private void _InsertChildren(CmsSyncResult result)
        {
            var updater = new ObjectTreeUpdater(result, _SyncChild);
            _Walk(fRoot!, updater);
            updater.AddOrUpdateChildren();
        }

        private ObjectItem? _Find(CmsId cid)
        {
            var selector = new ObjectTreeSelector(item => { if (item.MatchByChronicleId(cid)) { return true; } else { return null; } });
            _Walk(fRoot!, selector);
            return selector.Result as ObjectItem;
        }

        private IObjectItem _SyncChild(ICmsObject? newObj, IObjectItem? container)
        {
            // Factory the updaters use to build new tree items. The container is passed on only
            // when it is an ObjectItem.
            return new ObjectItem(newObj!, container as ObjectItem);
        }

        private void _SetSelection(IObjectItem? item)
        {
            // Unlike the SelectedItem setter, this neither checks for a change nor raises
            // PropertyChanged or validates the pending selection. A non-null item must have a
            // parent, which gets expanded.
            if (IsPurged) return;
            if (item != null) { item.Parent!.IsExpanded = true; item.IsSelected = true; }

            fSelectedItem = item;

            // A master tree loads the selection on demand and broadcasts both context and
            // selection; any other tree only shows the selection in its app bar.
            if (IsMaster)
            {
                if (fSelectedItem?.IsLoaded == false) { fSelectedItem.Refresh(false); }
                NotifyContextChanged();
                _NotifySelectionUpdated();
            }
            else { _UpdateAppBar(); }
        }

        private void _EnsureSelection()
        {
            // Needs at least one child, since First throws on an empty sequence.
            if (fSelectedItem == null) { _SetSelection(fRoot!.Children!.First()); _UpdateCommandState(); }
        }

        private void _UpdateCommandState()
        {
            if (IsMaster) { PubSub!.Publish(new CommandStateChanged(Id)); }
        }

        /// <summary>
        /// Keeps the pending selection only while its container is still selected, and returns
        /// whether one remains. For example, with a pending child of A, selecting B clears it.
        /// </summary>
        private bool _ValidatePendingSelection()
        {
            if (fPendingSelection == null) { return false; }
            if (fSelectedItem == null || fSelectedItem.Id != fPendingSelection.ParentId) { fPendingSelection = null; }
            return fPendingSelection != null;
        }

        private void _FlushPendingSelection()
        {
            if (_ValidatePendingSelection()) { fSelectedItem!.SelectChild(fPendingSelection!.ChildId); fPendingSelection = null; }
        }

        private void _NotifySelectionUpdated()
        {
            if (IsMaster && fSelectedItem != null)
            {
                var url = fSelectedItem.ServerRelativeUrl;
                // A container reports itself and any other item reports its parent. For example,
                // selecting a file in folder F sends the file's URL together with F's id, URL and
                // type.
                var container = fSelectedItem.IsContainer ? fSelectedItem : fSelectedItem.Parent;
                var selection = new CurrentSelectionUpdated(Id, url) { ContainerId = container?.Id, ContainerUrl = container?.ServerRelativeUrl, ContainerType = container != null ? container.BaseType : default(CmsType) };
                PubSub!.Publish(selection);
            }
        }

        private void _UpdateAppBar()
        {
            fAppBar!.Set(fSelectedItem);
        }

        private void _NotifyAction(string action)
        {
            if (fSelectedItem == null) { return; }

            var entryId = fSelectedItem.Entry?["EntryId"];

            // Items outside any entry are only logged.
            if (entryId == null)
            {
                Logger.Info(string.Format(Nls!.EntryNotFound, action, fSelectedItem.Id));
            }
            else
            {
                var cmd = new ExecuteAction(Id, action, entryId, fSelectedItem.Id) { ParentId = fSelectedItem.Parent?.Id, WorkSetId = WorkSetId };

                // AddToClipboard is published directly. Every other action becomes the pending
                // message of a RequestSession for the entry, with its static type recorded.
                if (action == "AddToClipboard")
                {
                    PubSub!.Publish(cmd);
                }
                else
                {
                    PubSub!.Publish(new RequestSession(Id, entryId) { PendingMessage = cmd, PendingMessageType = TypeUtils.GetStaticType(cmd) });
                }
            }
        }

        private void _NotifySiteAction(string action, object? payload = null)
        {
            // Site actions target the first root child's entry; with no children, nothing is
            // published.
            var entryId = fRoot!.FirstChild?.Entry["EntryId"];

            if (entryId != null)
            {
                var cmd = new ExecuteSiteAction(Id, action, entryId, WorkSetId) { Payload = payload };
                PubSub!.Publish(cmd);
            }
        }

        private void _EditOrView()
        {
            var editable = true;

            // Editable items go straight to Edit. Otherwise an EditOrView query is published and
            // read back. If no handler set IsEditable the action is dropped; otherwise its value
            // picks Edit or View.
            if (!fSelectedItem!.IsEditable)
            {
                var evk = new EditOrView(Id);

                PubSub!.Publish(evk);

                if (!evk!.IsEditable.HasValue) { return; }

                editable = evk.IsEditable.GetValueOrDefault() == true;
            }

            _Handle(editable ? "Edit" : "View");
        }

        private void _RemoveEntry(string entryId)
        {
            // The next candidate is picked among the siblings before deletion and passed on as a
            // hint, which the EntriesDeleted handler later selects.
            var next = fSelectedItem!.Parent!.FindNextCandidate(new[] { fSelectedItem });
            PubSub!.Publish(new DeleteEntries(Id, entryId, next?.Id));
        }

        private void _InvalidateContainers(Message src, IEnumerable<IObjectItem> containers, Func<IObjectItem, bool?> select)
        {
            // The select callback must add its own matches to the containers list, which is filled
            // during the walk and only used after it. The selection's expanded flag is saved
            // before invalidation and restored afterwards. Each chronicle id appears once in the
            // message even if it matched twice.
            var fn = new ObjectTreeSelector(select);

            _Walk(fRoot!, fn);

            var expanded = fSelectedItem?.IsExpanded ?? false;

            containers.ForEach(item => item.Invalidate(true));

            var ids = containers.DistinctBy(c => c.ChronicleId).Select(t => t.ChronicleId).ToArray();

            PubSub!.Publish(new ContainersInvalidated(src, ids));

            if (fSelectedItem != null) { fSelectedItem.IsExpanded = expanded; }
        }

        private static void _Recover(IObjectItem item)
        {
            if (item == null) { return; }

            var p = item.Parent;

            if (p == null) { return; }

            // A top-level item recovers itself, while a deeper item has its parent reloaded.
            if (p.IsRoot) { item.Recover(); } else { p.Refresh(true); }
        }
    }
}
