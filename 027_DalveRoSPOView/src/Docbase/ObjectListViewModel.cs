/*
 * A view model for a list of CMS objects inside one container, kept in step with other views
 * through PubSub messages. Messages come in through Subscribe callbacks or through Dispatch, and
 * go to _Handle overloads that change Container, the selection or a pending selection. Container,
 * fSelectedItem and fSelectedItems are shared by every handler and helper. User actions from the
 * menu and the commands become ExecuteAction, DeleteEntries or FetchActions messages, built from
 * the entry id and the current action targets. Configure should run after construction, because
 * IsBrowser and IsSlave gate deletion, the default action, drag and selection broadcasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Models;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Action;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Delete;
using DalveRo.SPO.Domain.Edit;
using DalveRo.SPO.Domain.Fetch;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Messages;
using DalveRo.SPO.Domain.WorkSet;
using DalveRo.SPO.View.Docbase.Messages;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit;
using DalveRo.Log;

namespace DalveRo.SPO.View.Docbase
{
    internal sealed class ObjectListViewModel : ViewModelBase, IDragSource
    {
        /// <summary>
        /// Localized strings, assigned in _Initialize; FixedFields reads Nls.Name, so it must be
        /// set before any column is built.
        /// </summary>
        public dynamic Nls { get; private set; }

        #region TitleBar, AppBar, Menu

        private ObjectViewMenu fMenu;
        private ObjectItemDragSource fDragSource;

        private ObjectListTitleBarModel fTitleBar;
        public bool TitleBarVisible { get; private set; } = true;
        public object TitleBar => fTitleBar;

        private ObjectListAppBarModel fAppBar;
        public object AppBar => fAppBar;
        public object Menu => fMenu;

        #endregion

        #region Configuration

        public bool ContainerOnly { get; private set; }
        public bool IsSlave { get; private set; }
        public bool SingleSelection { get; private set; }

        #endregion

        #region Fields

        public FieldCollection Fields { get; private set; } = new FieldCollection();

        private FieldDepot fFieldsSetting;

        /// <summary>
        /// Each access builds new Field instances, so callers can take or replace them freely. The
        /// order is lock icon, type icon, then name; Configure's NameOnly branch relies on indexes
        /// 1 and 2.
        /// </summary>
        private IEnumerable<Field> FixedFields => new[]
        {
            new Field { Type = FieldType.Image, SortPath = "ViewData[Lock]", Resizable = false, HeaderTemplate = "LockIconHeaderTemplate", CellTemplate = "LockIconCellTemplate", CellStyle = "XCellStyle" },
            new Field { Type = FieldType.Image, SortPath = "ViewData[Type]", Resizable = false, CellTemplate = "TypeIconCellTemplate", CellStyle = "XCellStyle" },
            new Field
            {
                Type = FieldType.Text,
                Display = Nls.Name,
                BindingPath = "Name",
                SortPath = "Name", 
                CellStyle = "XCellStyle",
                ElementStyle = "ObjectListCellElementStyle"
            }
        }.ForEach(f => f.Movable = false);

        #endregion

        #region Sort

        public IPurgeable Sorter { get; } = new ObjectListViewSorter();

        #endregion

        #region Container

        private IObjectItem fContainer;

        /// <summary>
        /// Changing the container retitles the title bar and refreshes Status. It also drops any
        /// pending selection whose parent no longer matches.
        /// </summary>
        public IObjectItem Container
        {
            get => fContainer;
            set
            {
                if (SetProperty(ref fContainer, value))
                {
                    _UpdateState();
                    _ValidatePendingSelection();
                    OnPropertyChanged(nameof(Container));
                }
            }
        }

        #endregion

        #region Selected Item(s)

        private IObjectItem fSelectedItem;
        private List<IObjectItem> fSelectedItems = new List<IObjectItem>();
        private IObjectItem fContextItem;

        /// <summary>
        /// The setter is the only path that refreshes the app bar; code that writes fSelectedItem
        /// directly skips that refresh.
        /// </summary>
        public IObjectItem SelectedItem
        {
            get => fSelectedItem;
            set
            {
                if (SetProperty(ref fSelectedItem, value))
                {
                    this._UpdateAppBar();
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public IList SelectedItems
        {
            get => fSelectedItems;
            set
            {
                // Publishes the command-state change after the selection list is replaced, so
                // listeners see the notification with the new contents.
                if (value == null)
                {
                    fSelectedItems.Clear();
                }
                else
                {
                    this._SetSelection(value);
                }

                this._UpdateCommandState();
                this._NotifySelectionUpdated();
            }
        }

        /// <summary>
        /// Write-only; the value is read internally by _GetActionTargets and by the Refresh and
        /// Create menu cases.
        /// </summary>
        public IObjectItem ContextItem
        {
            set
            {
                if (SetProperty(ref fContextItem, value))
                {
                    OnPropertyChanged(nameof(ContextItem));
                }
            }
        }

        /// <summary>
        /// Children to select once the container identified by its ParentId has reloaded; it is set
        /// by RefreshContainer and consumed by _EnsureSelection.
        /// </summary>
        private PendingSelection fPendingSelection;

        #endregion

        #region Status

        /// <summary>
        /// Reads as the Loading text formatted with the container's name whenever a container is
        /// set, and is empty otherwise.
        /// </summary>
        public string Status => Container != null ? string.Format(Nls.Loading, ContainerName) : string.Empty;

        #endregion

        #region Commands

        /// <summary>
        /// Each get returns a new DelegateCommand that wraps the same private method.
        /// </summary>
        public ICommand RecycleCommand => new DelegateCommand(() => this._Delete("Recycle"));

        public ICommand DeleteCommand => new DelegateCommand(() => this._Delete("Delete"));

        public ICommand DefaultActionCommand => new DelegateCommand(this._ExecuteDefaultAction);

        /// <summary>
        /// The command discards the bool result; running it only publishes FetchActions.
        /// </summary>
        public ICommand FetchActionsCommand => new DelegateCommand(() => this._CanFetchActions());

        #endregion

        #region Constructor and Destructor

        public ObjectListViewModel(IServices services, ObjectViewMenu menu, ObjectItemDragSource dragSource, ObjectListTitleBarModel titlebar, ObjectListAppBarModel appbar)
            : base(services)
        {
            fMenu = menu;
            fDragSource = dragSource;
            fTitleBar = titlebar;
            fAppBar = appbar;

            this._Initialize();
            this._Subscribe();
        }

        /// <summary>
        /// Child models, fields, the sorter and the selection are purged before Nullify clears this
        /// instance's references.
        /// </summary>
        protected override void _PurgeCore()
        {
            base._PurgeCore();

            fMenu?.Purge();
            fDragSource?.Purge();
            fTitleBar?.Purge();
            fAppBar?.Purge();
            Fields?.Clear();
            Sorter?.Purge();
            fSelectedItems?.Clear();

            this.Nullify();
        }

        #endregion

        #region IDragSource

        public bool CanDrag(object data) => fDragSource?.CanDrag(data) ?? false;

        /// <summary>
        /// The drag source receives the same entry id that actions use, from the container first
        /// and the selected item second.
        /// </summary>
        public object StartDrag(object data)
        {
            var entryId = _GetEntryId();
            return fDragSource?.StartDrag(entryId, data);
        }

        public void EndDrag() => fDragSource?.EndDrag();

        #endregion


        /// <summary>
        /// On a sync request, work on the container is stopped and a selection is guaranteed,
        /// pending targets first. Without a container nothing happens, which also keeps
        /// _EnsureSelection from reading fContainer.Children when it is null.
        /// </summary>
        void _Handle(RequestSync a)
        {
            if (fContainer == null)
            {
                return;
            }

            fContainer.StopWork();

            _EnsureSelection();
        }

        /// <summary>
        /// If the tree's selection is already this container, work stops and nothing reloads.
        /// Otherwise the container refreshes only when it has not loaded yet.
        /// </summary>
        void _Handle(LoadListContainer e)
        {
            if (fContainer == null)
            {
                return;
            }
            fContainer.StopWork();

            if (fContainer.MatchByChronicleId(e.TreeSelection))
            {
                return;
            }

            if (!fContainer.IsLoaded)
            {
                fContainer.Refresh(true);
            }
        }

        private void _Handle(RecentWorkSetsFetched e) => fAppBar.OpenSiteActions(e.FilePaths, e.IsNew);

        /// <summary>
        /// Only these five message types are subscribed here; ContextChanged, RequestSync,
        /// LoadListContainer and RecentWorkSetsFetched reach their handlers through Dispatch.
        /// </summary>
        private void _Subscribe()
        {
            PubSub.Subscribe<ObjectFetchFailed>(this._Handle)
                .Subscribe<ActionsFetched>(this._Handle)
                .Subscribe<RefreshContainer>(this._Handle)
                .Subscribe<SelectionRequested>(this._Handle)
                .Subscribe<ActionDone>(this._Handle);
        }

        /// <summary>
        /// The container stops its busy state only when the failed object is one of its children.
        /// </summary>
        private void _Handle(ObjectFetchFailed e)
        {
            var objectId = e.ObjectId;

            if (fContainer?.FindChild(objectId) != null)
            {
                fContainer.StopWork();
            }
        }

        /// <summary>
        /// The menu is updated only from replies to this view's own FetchActions, so another view's
        /// actions never fill this menu.
        /// </summary>
        private void _Handle(ActionsFetched e)
        {
            if (_FromSelf(e))
            {
                fMenu.Update(e.BaseType, e.Actions, e.IsBusy, e.QueryPlans);
            }
        }

        /// <summary>
        /// Menu handler registered in _Initialize. Most actions go to _NotifyAction with the
        /// default targets; the cases below are the exceptions.
        /// </summary>
        private void _Handle(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // With a context item, every selected item is refreshed rather than the
                    // context item alone.
                    if (fContextItem != null)
                    {
                        fSelectedItems.ForEach(item => item.Refresh(true));
                    }
                    else
                    {
                        fContainer?.Refresh(true);
                    }
                    break;
                case "DeleteEntry":
                    this._Delete(action);
                    break;
                case "ViewClipboard":
                    ((IPublisher)PubSub).Publish(new RequestSiteAction(Id, action));
                    break;
                case "CreateDocument":
                case "CreateFolder":
                    // A right-clicked item, or a missing container, uses the normal targets;
                    // otherwise the new object is created in the container itself.
                    if (fContextItem != null || fContainer == null)
                        this._NotifyAction(action);
                    else
                        this._NotifyAction(action, new[] { fContainer });
                    break;
                default:
                    this._NotifyAction(action);
                    break;
            }
        }

        /// <summary>
        /// The pending selection is stored only after any Container change, so the setter's
        /// _ValidatePendingSelection cannot discard it. It is then applied by the next RequestSync.
        /// If the id matches neither the container nor a selected item, nothing happens.
        /// </summary>
        private void _Handle(RefreshContainer e)
        {
            if (!_FromSelf(e))
            {
                return;
            }

            var containerId = e.ContainerId;
            IObjectItem objectItem = null; 

            if (fContainer?.Id == containerId)
            {
                fContainer.Refresh(true);
                fPendingSelection = PendingSelection.Create(containerId, e.TargetChildIds);
                return;
            } 

            // The target is a selected child, so the list moves into it and it becomes the
            // container.
            objectItem = fSelectedItems.FirstOrDefault(item => item.Id == containerId);

            if (objectItem != null)
            {
                objectItem.Refresh(true);
                this.Container = objectItem;

                fPendingSelection = PendingSelection.Create(containerId, e.TargetChildIds);

                return;
            } 
        }

        private void _Handle(SelectionRequested e)
        {
            if (!_FromSelf(e))
            {
                return;
            }

            _SelectChildren(e.ChronicleIds);
        }

        /// <summary>
        /// Actions other than those listed mark the command as executed. The listed ones open
        /// editors, exports or searches, and they leave CommandExecuted untouched.
        /// </summary>
        private void _Handle(ActionDone e)
        {
            if (!_FromSelf(e))
            {
                return;
            }

            switch (e.Action)
            {
                case "CreateDocument":
                case "Edit":
                case "View":
                case "Export":
                case "StartSearch":
                case "RunSearchPlan":
                    break;
                default:
                    this.CommandExecuted = true;
                    break;
            }
        }

        /// <summary>
        /// Ignores its own broadcasts. A slave follows its parent's context, and a peer mirrors the
        /// other view's container and selection.
        /// </summary>
        private void _Handle(ContextChanged e)
        {
            if (_FromSelf(e))
            {
                return;
            }

            if (IsSlave)
            {
                _HandleParentContextChanged(e);
            }
            else
            {
                _HandlePeerContextChanged(e);
            }
        }

        private void _HandleParentContextChanged(ContextChanged e)
        {
            // If the parent selected a folder, this list shows that folder; if it selected a
            // document, the list shows the parent's container. For example, selecting folder F
            // makes F the container.
            var container = (e.Selection?.IsContainer ?? false) ? e.Selection : e.Container;

            if (this.Container != container)
            {
                this.Container = container;
            }
        }

        /// <summary>
        /// The selection is copied only once a container is set, because _UpdateSelection clears
        /// state that depends on a container.
        /// </summary>
        private void _HandlePeerContextChanged(ContextChanged e)
        {
            var container = e.Container;

            if (this.Container != container)
            {
                this.Container = container;
            }

            if (Container != null)
            {
                _UpdateSelection(e.Selection);
            }
        }

        /// <summary>
        /// Sender checks for _FromSelf go to the app bar model, which sends this view's requests.
        /// </summary>
        protected override bool _IsSenderOfCore(Message m) => fAppBar.IsSenderOf(m);

        #region Event Handlers

        /// <summary>
        /// The menu handler must be set before user actions arrive; the fixed columns form the
        /// default layout until Configure replaces them.
        /// </summary>
        private void _Initialize()
        {
            Nls = L10N.Create("ObjectList");

            fMenu.Remove(new[] { "Collapse" });
            fMenu.SetHandler(this._Handle);

            Fields.ReplaceRange(FixedFields);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Common fields from the setting are added as text columns after the fixed ones. With no
        /// setting or no common fields, the columns stay as they are. For example, InternalName
        /// "Title" becomes a column bound and sorted on Data[Title].
        /// </summary>
        private void _UpdateFields()
        {
            if (fFieldsSetting == null)
            {
                return;
            }

            var common = fFieldsSetting.CommonFields;

            if (common.IsEmpty())
            {
                return;
            }

            var queries = common.Select(f => new Field
            {
                Type = FieldType.Text,
                Display = f.DisplayName,
                BindingPath = $"Data[{f.InternalName}]",
                SortPath = $"Data[{f.InternalName}]",
                CellStyle = "XCellStyle",
                ElementStyle = "ObjectListCellElementStyle"
            });
            
            Fields.ReplaceRange(FixedFields.Concat(queries.ToArray()));
        }

        private bool IsBrowser { get; set; }
        private string ContainerName => fContainer?.Name ?? string.Empty;

        private void _UpdateState()
        {
            fTitleBar.Title = this.ContainerName;
            OnPropertyChanged(nameof(Status));
        }

        /// <summary>
        /// Only a slave announces command-state changes; other modes publish nothing here.
        /// </summary>
        private void _UpdateCommandState()
        {
            if (IsSlave)
            {
                ((IPublisher)PubSub).Publish(new CommandStateChanged(Id));
            }
        }

        private void _UpdateAppBar() => fAppBar.Set(fSelectedItem, fContainer);

        /// <summary>
        /// Skips the update when the contents are equal. Otherwise items leaving the selection get
        /// IsSelected2 = false before the list is replaced. For example, {A,B} to {B,C} clears A's
        /// flag, and B keeps its flag.
        /// </summary>
        private void _SetSelection(IList items)
        {
            var newSelection = items.Cast<IObjectItem>().ToArray();

            if (fSelectedItems.DeepEquals(newSelection))
            {
                return;
            }
            fSelectedItems.Except(newSelection).ToArray().ForEach(item => item.IsSelected2 = false);
            fSelectedItems.ReplaceRange(newSelection);
        }

        /// <summary>
        /// A null selection leaves the current selection as it is, rather than clearing it.
        /// </summary>
        private void _UpdateSelection(IObjectItem selection)
        {
            if (selection != null)
            {
                _ClearSelection();
                _SetSelection(selection);
            }
        }

        /// <summary>
        /// The list is emptied here, but the visual flags are reset by whoever handles ProcessTree,
        /// which applies resetSelection to the tree items. Setting SelectedItem to null also
        /// refreshes the app bar.
        /// </summary>
        private void _ClearSelection()
        {
            void resetSelection(IObjectItem item) => item.IsSelected2 = false;

            this.SelectedItem = null;
            fSelectedItems.Clear();

            ((IPublisher)PubSub).Publish(new ProcessTree(Id, resetSelection));
        }

        /// <summary>
        /// Sets only SelectedItem; fSelectedItems is left as _ClearSelection left it.
        /// </summary>
        private void _SetSelection(IObjectItem selection)
        {
            this.SelectedItem = selection;
        }

        /// <summary>
        /// Pending targets take priority. If none match, _SelectChildren has already emptied the
        /// list, so the first child gets selected. An empty or null Children leaves SelectedItem
        /// null.
        /// </summary>
        private void _EnsureSelection()
        {
            if (_FlushPendingSelection())
            {
                return;
            }

            if (fSelectedItems.Count == 0)
            {
                var item = fContainer.Children?.FirstOrDefault();

                this._SetSelection(item);
            }
        }

        /// <summary>
        /// Only a slave with a selection reports it. With one selected item, a folder reports
        /// itself as the context container and a document reports the current container; with
        /// several, the current container is reported. ContentRepository is used as the type when
        /// no container item exists.
        /// </summary>
        private void _NotifySelectionUpdated()
        {
            if (IsSlave && fSelectedItem != null)
            {
                var urls = fSelectedItems?.Select(item => item.ServerRelativeUrl).ToArray();

                if (!urls.IsEmpty())
                {
                    IObjectItem item = null;

                    if (urls.Length == 1)
                    {
                        item = fSelectedItem.IsContainer ? fSelectedItem : fContainer;
                    }
                    else
                    {
                        item = fContainer;
                    }

                    var m = new CurrentSelectionUpdated(Id, urls)
                    {
                        ContainerId = item?.Id,
                        ContainerUrl = item?.ServerRelativeUrl,
                        ContainerType = item?.BaseType ?? CmsType.ContentRepository
                    };

                    ((IPublisher)PubSub).Publish(m);
                }
            }
        }

        /// <summary>
        /// The list moves into the item at once, and a ZoomIn request is published only when the
        /// item's children still need loading.
        /// </summary>
        private void _ZoomIn(IObjectItem item)
        {
            Container = item;

            if (!item.IsLoaded)
            {
                ((IPublisher)PubSub).Publish(new ZoomIn(Id, item));
            }
        }

        /// <summary>
        /// Right-clicking inside the selection targets the whole selection, and right-clicking
        /// elsewhere targets only that item. For example, with {A,B} selected, a right-click on A
        /// gives [A,B] and one on C gives [C]. With no context item the result is empty.
        /// </summary>
        private IEnumerable<IObjectItem> _GetActionTargets()
        {
            if (fSelectedItems.Contains(fContextItem))
            {
                return fSelectedItems;
            }

            if (fContextItem != null)
            {
                return new[] {fContextItem};
            }

            return Enumerable.Empty<IObjectItem>();
        }

        /// <summary>
        /// Without an entry id nothing is sent. An empty target list stops the action, except
        /// Import, CopyHere and MoveHere, which act on the container. The ExecuteAction is wrapped
        /// in a RequestSession so a session for the entry is obtained before the action runs.
        /// </summary>
        private void _NotifyAction(string action, IEnumerable<IObjectItem> items = null)
        {
            var entryId = this._GetEntryId();

            if (entryId == null)
            {
                // The container may be missing, as _GetEntryId allows; the log then names none.
                Logger.Info(string.Format(Nls.EntryNotFound, action, fContainer?.Id));
                return;
            }
                
            items = items ?? _GetActionTargets();

            var itemIds = items.Select(item => item.Id).ToArray();

            if (itemIds.IsEmpty() && action != "Import" && action != "CopyHere" && action != "MoveHere")
            {
                return;
            }

            ExecuteAction m = new ExecuteAction(Id, action, entryId, itemIds)
            {
                ParentId = fContainer.Id,
            };
            RequestExecuteAction routeMessage = new RequestExecuteAction(m, m);

            RequestSession request = new RequestSession(Id, entryId)
            {
                PendingMessage = routeMessage,
                PendingMessageType = TypeUtils.GetStaticType(routeMessage)
            };

            ((IPublisher)PubSub).Publish(request);
        }

        /// <summary>
        /// The container's entry takes priority and the selected item's entry is the fallback. With
        /// no container set, only the selected item's entry is used.
        /// </summary>
        private string _GetEntryId() => fContainer?.Entry?["EntryId"] ?? fSelectedItem?.Entry?["EntryId"];

        /// <summary>
        /// Drops the pending selection when no container is set or it belongs to another parent,
        /// and returns whether one remains.
        /// </summary>
        private bool _ValidatePendingSelection()
        {
            if (fPendingSelection == null)
            {
                return false;
            }

            if (fContainer == null || fContainer.Id != fPendingSelection.ParentId)
            {
                fPendingSelection = null;
            }

            return fPendingSelection != null;
        }

        /// <summary>
        /// The pending value is cleared before selecting, so it is applied once. The result is true
        /// only if at least one child matched.
        /// </summary>
        private bool _FlushPendingSelection()
        {
            var handled = false;

            if (_ValidatePendingSelection())
            {
                var childIds = fPendingSelection.ChildIds;

                fPendingSelection = null;
                handled = this._SelectChildren(childIds);
            }

            return handled;
        }

        /// <summary>
        /// Matching is by ChronicleId against each requested id. The first match becomes
        /// fSelectedItem through the field rather than the property, so no app bar update or change
        /// notification fires. Every match gets IsSelected2 = true.
        /// </summary>
        private bool _SelectChildren(IEnumerable<string> childIds)
        {
            var result = false;

            this._ClearSelection();

            foreach (var child in fContainer.Children)
            {
                var match = childIds.Any(childId => child.ChronicleId.MatchGuid(childId));

                if (match)
                {
                    if (fSelectedItem == null)
                    {
                        fSelectedItem = child;
                    }

                    fSelectedItems.Add(child);
                    child.IsSelected2 = true;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Editable items always open for edit. For others, the value is whatever handlers set on
        /// EditOrView during the Publish call: null cancels, true edits and false views.
        /// </summary>
        private void _EditOrView()
        {
            bool editable = true;

            if (!fSelectedItem.IsEditable)
            {
                EditOrView msg = new EditOrView(Id);

                ((IPublisher)PubSub).Publish(msg);

                bool? isEditable = msg.IsEditable;

                if (!isEditable.HasValue)
                {
                    return;
                }

                editable = isEditable == true;
            }

            var action = editable ? "Edit" : "View";

            this._NotifyAction(action, new[] { fSelectedItem });
        }

        /// <summary>
        /// The entry ids of every selected item are sent together with the id of the container's
        /// next candidate, which may be null.
        /// </summary>
        private void _RemoveEntries()
        {
            var entryIds = fSelectedItems.Select(item => item["EntryId"]).ToArray();
            var nextCandidate = fContainer.FindNextCandidate(fSelectedItems);

            ((IPublisher)PubSub).Publish(new DeleteEntries(Id, entryIds, nextCandidate?.Id));
        }

        #endregion

        #region Commands

        /// <summary>
        /// Nothing happens in browser mode or without a selection. DeleteEntry, or a selected item
        /// that has an EntryId, removes entries; otherwise Recycle or Delete goes out as an action
        /// on the selection. CommandExecuted is set in both branches.
        /// </summary>
        private void _Delete(string action)
        {
            if (fSelectedItem == null || IsBrowser)
            {
                return;
            }

            var entryId = fSelectedItem["EntryId"];

            if (action == "DeleteEntry" || entryId != null)
            {
                this._RemoveEntries();
            }
            else
            {
                this._NotifyAction(action, fSelectedItems);
            }

            this.CommandExecuted = true;
        }

        /// <summary>
        /// A single selected folder is opened in place. A document is edited or viewed outside
        /// browser mode. A multiple selection whose first item is a folder matches neither case and
        /// does nothing.
        /// </summary>
        private void _ExecuteDefaultAction()
        {
            if (fSelectedItem == null)
            {
                return;
            }

            if (fSelectedItems.Count <= 1 &&
                fSelectedItem.IsContainer)
            {
                this._ZoomIn(fSelectedItem);
            }
            else if (!IsBrowser && fSelectedItem.IsDocument)
            {
                this._EditOrView();
            }
        }

        /// <summary>
        /// Returns false without publishing when there is nothing to act on and no container.
        /// Otherwise the result is whatever handlers set on Succeeded during Publish. Browser mode
        /// is sent both as IsBrowser and as read-only.
        /// </summary>
        private bool _CanFetchActions()
        {
            var items = _GetActionTargets();
            var cmsIds = items.Select(item => item.Id).ToArray();
            var containerId = fContainer?.Id;
            var entryId = this._GetEntryId();

            if (items.Count() == 0 && containerId == null)
            {
                return false;
            }

            FetchActions m = new FetchActions(Id, cmsIds, containerId, entryId)
            {
                IsBusy = items.Any(item => item.IsBusy),
                IsBrowser = this.IsBrowser,
                IsReadOnly = this.IsBrowser,
            };

            ((IPublisher)PubSub).Publish(m);

            return m.Succeeded;
        }


        #endregion

        /// <summary>
        /// Browser mode hides the title bar and disables drag. With NameOnly it keeps only the type
        /// icon and name columns, dropping the lock column. Other modes take their extra columns
        /// from the setting. ParentChild sync turns on slave behaviour.
        /// </summary>
        public void Configure(ObjectViewSetting setting)
        {
            this.IsBrowser = setting.Feature == ObjectViewFeature.Browser;
            this.IsSlave = setting.SyncMode == ObjectViewSyncMode.ParentChild;

            if (IsBrowser)
            {
                this.TitleBarVisible = false;
                this.SingleSelection = (setting.ListSelectMode == ObjectViewSelectMode.Single);

                if (setting.NameOnly)
                {
                    var columns = FixedFields.ToArray();
                    columns = new[] { columns[1], columns[2] };
                    Fields.ReplaceRange(columns);
                }
            }
            else
            {
                fFieldsSetting = setting.Fields;
                _UpdateFields();
            }

            this.fAppBar.Configure(setting);
            this.fDragSource.IsEnabled = !this.IsBrowser;
        }

        /// <summary>
        /// Broadcasts this view's selection so peers or child views can follow it; this view
        /// ignores the message when it comes back.
        /// </summary>
        public void NotifyContext()
        {
            ((IPublisher)PubSub).Publish(new ContextChanged(this.Id, this.fSelectedItem));
        }

        /// <summary>
        /// Binds at run time to the _Handle overload for the message's actual type, which is how
        /// the unsubscribed message types arrive.
        /// </summary>
        public void Dispatch(object m) => this._Handle((dynamic)m);
    }
}
