/*
 * Serves as the view model of one CMS object list: it shows the children of a container item,
 * keeps the user's selection and drives a context menu, reaching the rest of the program mostly
 * through the pub/sub bus from the services. Opening the context publishes FetchActions tagged
 * with this list's Id. The ActionsFetched reply carrying the same Id feeds the ObjectListMenu, and
 * menu clicks come back through _Handle(string) to _Execute. _Execute either refreshes items
 * directly or publishes ExecuteAction, while zoom, sync and drag are also published as events. Set
 * or Pin chooses the container, and Purge releases the bus and the containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.Kit.Models;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Resman.Commands;

namespace DalveRo.DS.Resman.Docbase
{
    sealed class ObjectList : BindableBase, IPurgeable, IObjectListView, IContextAware, IDragSource
    {
        /// <summary>
        /// fServices must be assigned before _Initialize and _Subscribe, because both reach Nls and
        /// the bus through it; the menu receives _Handle(string) as its click handler, the overload
        /// that fits Action&lt;string&gt;.
        /// </summary>
        public ObjectList(IServices services, string name, IEnumerable<Field> fields, ObjectMenu factory, ObjectListMenu menu)
        {
            fServices = services;
            fMenu = menu;
            fMenu.Initialize(factory, _Handle);
            _Initialize(fields);
            _Subscribe();
        }

        //
        // IPurgeable members
        //
        public void Purge()
        {
            // The guard lets a second Purge skip the bus instead of reading a null fServices;
            // every member that publishes needs fServices, so Purge has to be the last call.
            if (fServices != null)
            {
                _PubSub.Purge();
                fServices = null;
            }
            fContainer = null;
            if (fContainers != null)
            {
                fContainers.Clear();
                fContainers = null;
            }
        }

        //
        // Properties
        //
        IPubSub _PubSub
        {
            get
            {
                return fServices.PubSub;
            }
        }

        IImages _Images
        {
            get
            {
                return fServices.Images;
            }
        }

        INls _Nls
        {
            get
            {
                return fServices.Nls;
            }
        }

        public string Name
        {
            get
            {
                return (fContainer != null) ? fContainer.Name : string.Empty;
            }
        }

        public ObjectItem Container
        {
            get
            {
                // A Stack enumerates from its top, so LastOrDefault returns the earliest pushed
                // item. Pin pushes just one item, so once a list is pinned, Container keeps
                // returning the pinned item even after Set changes fContainer; zoom-out, sync and
                // the Vdm check then act on that item.
                return (fContainers != null) ? fContainers.LastOrDefault() : fContainer;
            }
        }

        public ObjectItem SelectedItem
        {
            get
            {
                return fSelectedItem;
            }
            set
            {
                if (SetProperty(ref fSelectedItem, value))
                {
                    OnPropertyChanged(() => SelectedItem);
                }
            }
        }

        public string Message
        {
            get
            {
                // This needs a container, because Path is read from fContainer; the key becomes
                // "Resman.Shell_ObjectList.Loading" with the path emplaced into it.
                return _NlsEmplace("ObjectList.Loading", fContainer.Path);
            }
        }

        public object Nls { get; private set; }
        public object Menu { get { return fMenu; } }
        public ICommand ZoomInCommand { get; private set; }
        public ICommand ZoomOutCommand { get; private set; }
        public ICommand SyncCommand { get; private set; }

        public IList<Field> FixedFields
        {
            get
            {
                // The array is built anew on each read: a lock column and a content-type column
                // that carry only a sort path, then the localized object_name column, all marked
                // not movable.
                return new Field[]
                {
                    new Field { SortPath = "ViewData[Lock]" },
                    new Field { SortPath = "ViewData[a_content_type]" },
                    _PropField("object_name")
                }.ForEach(f => f.Movable = false) as IList<Field>;
            }
        }

        public IEnumerable<Field> Fields { get; private set; }
        public bool MenuVisible { get { return fMenu.IsVisible; } }

        public void Select(IList selectedItems)
        {
            // This replaces the contents of the selection list, not the list object itself; Cast
            // throws if any entry is not an ObjectItem.
            fSelectedItems.ReplaceRange(selectedItems.Cast<ObjectItem>());
        }

        public void DefaultAction(object selectedItem)
        {
            // Anything that is not an item is ignored, and containers are opened by zooming into
            // them; every other item opens for editing unless it is not editable.
            var item = selectedItem as ObjectItem;
            if (item == null)
            {
                return;
            }
            if (item.IsContainer)
            {
                _ZoomIn(item);
                return;
            }
            var document = true;
            if (!item.IsEditable)
            {
                // For a non-editable item a listener answers the EditOrView query. A null answer
                // means no choice was made, so nothing runs; true picks Edit and false picks View.
                var q = new EditOrView();
                _PubSub.Publish(q);
                if (!q.IsEditable.HasValue)
                {
                    return;
                }
                document = q.IsEditable.GetValueOrDefault() == true && q.IsEditable.HasValue;
            }
            // fromSelection makes the action target the selection even while the menu shows the
            // Real base type.
            _Execute(document ? "Edit" : "View", fromSelection: true);
        }

        public void PreviewContext(object context)
        {
            // A null context means nothing was clicked. An empty id list is sent, and the reply
            // maps to the Real base type, so the menu offers the create menu for the container.
            if (context == null)
            {
                _PubSub.Publish(new FetchActions
                {
                    Trigger = Id,
                    Ids = new CmsId[0],
                    InsideVdm = (Container.BaseType == CmsType.Vdm),
                    IsBusy = false
                });
                return;
            }
            _PubSub.Publish(new FetchActions
            {
                Trigger = Id,
                Ids = fSelectedItems.Select(item => item.Id).ToArray(),
                InsideVdm = (Container.BaseType == CmsType.Vdm),
                IsBusy = fSelectedItems.Any(item => item.IsBusy)
            });
        }

        //
        // IDragSource
        //
        public bool CanDrag(object data)
        {
            var item = data as ObjectItem;
            return (item != null) && item.IsDocument;
        }

        public object StartDrag(object data)
        {
            var item = data as ObjectItem;
            if (item != null)
            {
                // StartCommand is published before StartDrag; the item details travel on the bus,
                // and the returned empty string is the drag payload.
                _PubSub.Publish(new StartCommand("StartDrag")).
                        Publish(new StartDrag
                        {
                            ObjectId = item.Id.ObjectId,
                            ReadOnly = item.IsReadOnly,
                            Format = item.Data["a_content_type"],
                            IsVdm = item.IsVdm
                        });
            }
            return string.Empty;
        }

        public void EndDrag()
        {
            _PubSub.Publish(new EndDrag());
        }

        public string Id { get; private set; }

        //
        // Methods
        //
        public void Set(ObjectItem container)
        {
            // fContainers is left untouched, so on a pinned list Container still reports the
            // pinned item.
            if (fContainer != container)
            {
                fContainer = container;
                _NotifyChanges();
            }
        }

        public void Pin(ObjectItem container)
        {
            fContainer = container;
            fContainers = new Stack<ObjectItem>();
            fContainers.Push(fContainer);
            _NotifyChanges();
        }

        void _NotifyChanges()
        {
            OnPropertyChanged(() => Name);
            OnPropertyChanged(() => Container);
            OnPropertyChanged(() => Message);
        }

        void _Handle(ActionsFetched e)
        {
            // Several lists can share the bus, so only replies to this list's own FetchActions are
            // handled. A reply for no ids forces the Real base type, so the create menu appears
            // whatever base type the reply reports.
            if (Id == e.Trigger)
            {
                var baseType = e.Ids.IsEmpty() ? CmsType.Real :
                               e.BaseType;
                fMenu.Update(baseType, e.Actions, e.IsBusy);
            }
        }

        void _Handle(string action)
        {
            _Execute(action);
        }

        void _Handle(RefreshFolder e)
        {
            // Only the first selected item whose chronicle id matches the folder's is refreshed.
            var selFolder = fSelectedItems.FirstOrDefault(i => i.Id.ChronicleId == e.FolderId.ChronicleId);
            if (selFolder != null)
            {
                selFolder.Refresh();
            }
        }

        void _Handle(RequestSelection e)
        {
            fContainer.SelectChild(e.Id);
        }

        void _Handle(Events.ItemSelected e)
        {
            var item = e.Item;
            // The event is accepted only when the current container resolves that id to this same
            // item; without a container the lookup yields null, so a non-null item is ignored.
            if (fContainer?.FindChild(item.Id) == item)
            {
                SelectedItem = item;
            }
        }

        void _ZoomIn(ObjectItem item)
        {
            _PubSub.Publish(new ZoomIn { IntoItem = item });
        }

        void _ZoomOut()
        {
            _PubSub.Publish(new ZoomOut { FromItem = Container });
        }

        void _Sync()
        {
            _PubSub.Publish(new Sync { Item = Container });
        }

        //
        // Internal methods
        //
        void _Initialize(IEnumerable<Field> fields)
        {
            // The GUID makes each list's Id unique, so replies on the bus route back to the list
            // that asked.
            Id = "ObjectList_" + Guid.NewGuid();
            _InitializeFields(fields);
            _InitializeCommands();
            _InitializeNls();
        }

        void _InitializeFields(IEnumerable<Field> fields)
        {
            if (fields == null)
            {
                return;
            }
            // A null list leaves Fields null. Each given field is rebuilt through _PropField,
            // which keeps its Display or falls back to the localized Df_ name.
            Fields = fields.Select(field => _PropField(field.Name, field.Display)).ToArray();
        }

        void _InitializeCommands()
        {
            ZoomInCommand = new Kit.Wpf.Commands.DelegateCommand<ObjectItem>(_ZoomIn);
            ZoomOutCommand = new Kit.Wpf.Commands.DelegateCommand(_ZoomOut);
            SyncCommand = new Kit.Wpf.Commands.DelegateCommand(_Sync);
        }

        void _InitializeNls()
        {
            // Each name is looked up with the Resman.Shell_ObjectList. prefix, so "SearchHint"
            // reads "Resman.Shell_ObjectList.SearchHint"; the anonymous object is exposed as a
            // binding source.
            var t = new Func<string, string>(_T(_Nls));
            Nls = new
            {
                SearchHint = t("SearchHint"),
                MatchCase = t("MatchCaseTT"),
                ExactMatch = t("ExactMatchTT"),
                UseRegex = t("UseRegexTT"),
                DocumentOnly = t("DocumentOnlyTT"),
                ZoomOut = t("ZoomOutTT"),
                Sync = t("SyncTT"),
                Unsort = t("UnsortTT")
            };
        }

        void _Subscribe()
        {
            // The _Handle overload is chosen by event type; the string overload is not subscribed
            // and serves only the menu.
            _PubSub.Subscribe<ActionsFetched>(_Handle).
                    Subscribe<RefreshFolder>(_Handle).
                    Subscribe<RequestSelection>(_Handle);
            _PubSub.Subscribe<Events.ItemSelected>(_Handle);
        }

        string _NlsEmplace(string key, object value)
        {
            return _Nls.Emplace(_NlsKey(key), value.ToString());
        }

        string _NlsKey(string key)
        {
            return "Resman.Shell_" + key;
        }

        Func<string, string> _T(INls nls)
        {
            return name => nls["Resman.Shell_ObjectList." + name];
        }

        Field _PropField(string name, string display = null)
        {
            // For "object_name", both the binding path and the sort path become
            // "ViewData[object_name]", which reads the item's ViewData indexer.
            return new Field
            {
                Name = name,
                Display = display.HasValue() ? display : _Nls["Df_" + name],
                Type = FieldType.String,
                BindingPath = "ViewData[" + name + "]",
                SortPath = "ViewData[" + name + "]"
            };
        }

        void _Execute(string action, bool fromSelection = false)
        {
            // The selection is the default target. When a menu click arrives while the menu shows
            // the Real base type, the container itself becomes the only target.
            IList<ObjectItem> items = fSelectedItems;
            if (!fromSelection && (fMenu.BaseType == CmsType.Real))
            {
                items = new List<ObjectItem> { fContainer };
            }
            switch (action)
            {
                case "RefreshFolder":
                case "RefreshDocument":
                case "RefreshVdm":
                    items.ForEach(item => item.Refresh());
                    break;

                default:
                    // Sids, Ids and Current are parallel arrays in the order of the items;
                    // ParentId is null when no container is set.
                    _PubSub.Publish(new ExecuteAction
                    {
                        Trigger = Id,
                        Action = action,
                        Sids = items.Select(o => o.Sid).ToArray(),
                        Ids = items.Select(o => o.Id).ToArray(),
                        Current = items.Select(o => o.IsCurrent).ToArray(),
                        ParentId = fContainer?.Id
                    });
                    break;
            }
        }

        IServices fServices;
        ObjectItem fContainer;
        Stack<ObjectItem> fContainers;  // for pinned ObjectList
        ObjectItem fSelectedItem;
        /// <summary>
        /// This holds the multi-selection filled by Select, which is kept separate from
        /// fSelectedItem, the single item exposed through SelectedItem.
        /// </summary>
        IList<ObjectItem> fSelectedItems = new List<ObjectItem>();
        ObjectListMenu fMenu;
    }
}
