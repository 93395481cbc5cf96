/*
 * View model for a list of CMS objects inside a current container. Selection, default actions,
 * context menus and commands are turned into messages on the shared publish/subscribe hub rather
 * than acted on here. The ActionsFetched and ItemChanged replies are handled only when their
 * Trigger equals Id, so Id must be set before those replies matter. Which container is shown comes
 * from fContainer, changed by Set, or from the stack that Pin creates. The view reads the
 * container through Container, Name and Message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DalveRo.Kit;
using DalveRo.Kit.Events;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Models;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Select.Commands;
using DalveRo.DS.Select.Events;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectList : BindableBase, IPurgeable, IObjectListView, IContextAware
    {
        private IServices fServices;

        /// <summary>
        /// Container whose contents are listed; replaced by Set and Pin and used by Name, Message
        /// and Selection.
        /// </summary>
        private ObjectItem fContainer;

        /// <summary>
        /// Stays null until Pin runs; once it is set, Container reports the pinned item instead of
        /// fContainer.
        /// </summary>
        private Stack<ObjectItem> fContainers;

        private ObjectListMenu fMenu;

        /// <summary>
        /// The same list instance is refilled by Select and read by the menu, action and selection
        /// code.
        /// </summary>
        private IList<ObjectItem> fSelectedItems = new List<ObjectItem>();

        public ObjectList(IServices services, ObjectMenu factory, ObjectListMenu menu)
        {
            fServices = services;
            fMenu = menu;
            // Menu entries call back into _Handle(string), so a menu click is routed through this
            // object.
            fMenu.Initialize(factory, _Handle);
            _Initialize();
            // Subscription uses _PubSub, which reads fServices, so it must come after the services
            // are stored.
            _Subscribe();
        }

        public void Purge()
        {
            // The hub is purged only while services are still held, so a second Purge skips that
            // step.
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

        #region "Service"

        private IPubSub _PubSub
        {
            get { return fServices.PubSub; }
        }

        private IImages _Images
        {
            get { return fServices.Images; }
        }

        private INls _Nls
        {
            get { return fServices.Nls; }
        }

        #endregion

        #region "View Properties"

        public string Name
        {
            get { return fContainer != null ? fContainer.Name : string.Empty; }
        }

        public ObjectItem Container
        {
            // LastOrDefault on a Stack enumerates from top to bottom, so this yields the first
            // item pushed, which is the pinned container, even after Set has changed fContainer.
            get { return fContainers != null ? fContainers.LastOrDefault() : fContainer; }
        }

        public string Message
        {
            // The key becomes "Select_ObjectList.Loading" in _NlsEmplace, with the container path
            // filled in.
            get { return fContainer != null ? _NlsEmplace("ObjectList.Loading", fContainer.Path) : string.Empty; }
        }

        public object Nls { get; private set; }

        public object Menu
        {
            get { return fMenu; }
        }

        #endregion

        #region "Commands"

        public ICommand ZoomInCommand { get; private set; }

        public ICommand ZoomOutCommand { get; private set; }

        public ICommand SyncCommand { get; private set; }

        public ICommand AddFolderCommand { get; private set; }

        #endregion

        public IList<Field> FixedFields
        {
            get
            {
                // A new array is built on every read; the first two columns have only a SortPath,
                // and every fixed column is made non-movable.
                return new Field[]
                {
                    new Field { SortPath = "ViewData[Lock]" },
                    new Field { SortPath = "ViewData[a_content_type]" },
                    _PropField("object_name")
                }.ForEach(f => f.Movable = false) as IList<Field>;
            }
        }

        public IEnumerable<Field> Fields { get; private set; }

        public bool MenuVisible
        {
            get { return fMenu.IsVisible; }
        }

        #region "IObjectListView"

        public void Select(IList selectedItems)
        {
            // The contents of the list are replaced in place rather than the list being swapped,
            // so other readers keep the same instance.
            fSelectedItems.ReplaceRange<ObjectItem>(selectedItems.Cast<ObjectItem>());
            var value = _Selection;
            _PubSub.Publish(new SelectionChanged
            {
                Value = value,
                IsDocument = value.HasValue() && !value.EndsWith("/")
            });
        }

        public void DefaultAction(object selectedItem)
        {
            var item = selectedItem as ObjectItem;
            if (item == null) return;
            // In folder-select mode only folders are entered. Any other item, including a
            // non-folder container, is picked instead.
            if (SelectFolder)
            {
                if (item.IsFolder)
                {
                    _ZoomIn(item);
                    return;
                }
                _PubSub.Publish(new Commands.SelectItem());
                return;
            }
            if (item.IsContainer)
            {
                _ZoomIn(item);
                return;
            }
            _PubSub.Publish(new Commands.SelectItem());
        }

        public void PreviewContext(object context)
        {
            // Asks for the actions that apply to the current selection; the reply comes back as
            // ActionsFetched carrying this Id. Container must be set here, since its BaseType is
            // read.
            _PubSub.Publish(new FetchActions
            {
                Trigger = Id,
                Ids = fSelectedItems.Select(item => item.Id).ToArray(),
                InsideVdm = Container.BaseType == CmsType.Model,
                IsBusy = fSelectedItems.Any(item => item.IsBusy)
            });
        }

        public string Id { get; set; }

        public bool SelectFolder { get; set; }

        public Selection Selection
        {
            // Built from fContainer, not Container, so a pinned list reports the container that is
            // currently shown.
            get { return new Selection(fSelectedItems?.Select(item => item.Object).ToArray(), fContainer?.Object); }
        }

        public void Set(IEnumerable<DalveRo.DS.Common.Models.Field> fields)
        {
            _InitializeFields(fields);
        }

        public void Set(ObjectItem container)
        {
            // Change notifications are raised only when the reference differs.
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

        #endregion

        private void _NotifyChanges()
        {
            OnPropertyChanged(() => Name);
            OnPropertyChanged(() => Container);
            OnPropertyChanged(() => Message);
        }

        private void _Handle(ActionsFetched e)
        {
            // Ignores replies to requests made by other lists.
            if (Id == e.Trigger)
            {
                fMenu.Update(e.BaseType, e.Actions, e.IsBusy);
            }
        }

        private void _Handle(string action)
        {
            var items = fSelectedItems;
            // Refresh actions are carried out locally on the selected items. Every other action is
            // forwarded with parallel Sids, Ids and Current arrays in selection order.
            if (action == "RefreshFolder" || action == "RefreshDocument" || action == "RefreshVdm")
            {
                items.ForEach(item => item.Refresh());
                return;
            }
            _PubSub.Publish(new Common.Commands.ExecuteAction
            {
                Trigger = Id,
                Action = action,
                Sids = items.Select(o => o.Sid).ToArray(),
                Ids = items.Select(o => o.Id).ToArray(),
                Current = items.Select(o => o.IsCurrent).ToArray()
            });
        }

        private void _Handle(ItemChanged e)
        {
            if (e.Trigger == Id)
            {
                var item = e.Item;
                // For a changed document, the list switches to its parent, so it shows the
                // container holding the item.
                if (!item.IsContainer)
                {
                    item = item.Parent;
                }
                Set(item);
            }
        }

        private void _ZoomIn(ObjectItem item)
        {
            _PubSub.Publish(new Commands.ZoomIn
            {
                IntoItem = item
            });
        }

        private void _ZoomOut()
        {
            _PubSub.Publish(new Commands.ZoomOut
            {
                FromItem = Container
            });
        }

        private void _Sync()
        {
            _PubSub.Publish(new Commands.Sync
            {
                Item = Container
            });
        }

        private void _AddFolder()
        {
            // Nothing is published when there is no container. Otherwise the add request is sent
            // first and then a Sync of the same container.
            var folder = Container?.Object;
            if (folder != null)
            {
                _PubSub.Publish(new Commands.AddFolder
                {
                    Folder = folder
                });
                _Sync();
            }
        }

        private void _Initialize()
        {
            _InitializeCommands();
            _InitializeNls();
        }

        private void _InitializeFields(IEnumerable<DalveRo.DS.Common.Models.Field> fields)
        {
            // A null field list keeps the previous Fields.
            if (fields == null) return;
            Fields = fields.Select(field => _PropField(field.Name, field.Display)).ToArray();
        }

        private void _InitializeCommands()
        {
            // ZoomIn takes the item as its command parameter, while the other commands act on
            // Container.
            ZoomInCommand = new DelegateCommand<ObjectItem>(_ZoomIn);
            ZoomOutCommand = new DelegateCommand(_ZoomOut);
            SyncCommand = new DelegateCommand(_Sync);
            AddFolderCommand = new DelegateCommand(_AddFolder);
        }

        private void _InitializeNls()
        {
            // Each key is looked up as "Select_ObjectList." plus the name, for example
            // "Select_ObjectList.SyncTT".
            var t = _T(_Nls);
            Nls = new
            {
                FilterHint = t("FilterHint"),
                MatchCaseTT = t("MatchCaseTT"),
                ExactMatchTT = t("ExactMatchTT"),
                UseRegexTT = t("UseRegexTT"),
                DocumentOnlyTT = t("DocumentOnlyTT"),
                ZoomOutTT = t("ZoomOutTT"),
                SyncTT = t("SyncTT"),
                UnsortTT = t("UnsortTT"),
                AddFolderTT = t("AddFolderTT")
            };
        }

        private string _Selection
        {
            get
            {
                var s = string.Empty;
                // Falls back to the container when nothing is selected; the result is empty when
                // neither exists.
                var item = fSelectedItems.FirstOrDefault() ?? Container;
                if (item != null)
                {
                    s = item.Path.ToString();
                    if (!item.IsDocument)
                    {
                        s += "/";
                    }
                }           
                return s;
            }
        }

        private void _Subscribe()
        {
            _PubSub
                .Subscribe<ActionsFetched>(_Handle)
                .Subscribe<ItemChanged>(_Handle);
        }

        #region "Helpers"

        private string _NlsEmplace(string key, object value)
        {
            // value must not be null, since ToString is called on it.
            return _Nls.Emplace(_NlsKey(key), value.ToString());
        }

        private string _NlsKey(string key)
        {
            return "Select_" + key;
        }

        private Func<string, string> _T(INls nls)
        {
            return name => nls["Select_ObjectList." + name];
        }

        private Field _PropField(string name, string display = null)
        {
            return new Field
            {
                Name = name,
                Display = display.HasValue() ? display : _Nls["Df_" + name],
                Type = Kit.Models.FieldType.String,
                BindingPath = $"ViewData[{name}]",
                SortPath = $"ViewData[{name}]"
            };
        }

        #endregion
    }
}
