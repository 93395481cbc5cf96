/*
 * Holds the context menu of an object list. Initialize builds five menus from the factory, all
 * wired to one command that hands the clicked key to the given handler. Update chooses which menu
 * fills Items, enables each leaf whose key is among the allowed actions, and enables a group when
 * any of its children is enabled. A busy state shows the busy menu. Leaving the busy state, a
 * change of base type or an empty menu swaps menus; otherwise only the enabled flags of the shown
 * menu are refreshed, and IsVisible follows whether Items holds anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Resman.Docbase
{
    sealed class ObjectListMenu : BindableBase
    {
        ObservableCollection<MenuItemModel> fItems = new ObservableCollection<MenuItemModel>();
        ObservableCollection<MenuItemModel> fBusyMenu;
        ObservableCollection<MenuItemModel> fCreateMenu;
        ObservableCollection<MenuItemModel> fFolderMenu;
        ObservableCollection<MenuItemModel> fDocumentMenu;
        ObservableCollection<MenuItemModel> fVdmMenu;
        bool fVisible;
        bool fOpen;
        bool fBusyShown;
        CmsType fBaseType;

        public ObjectListMenu()
        {
            // Items starts empty, so the menu starts hidden.
            IsVisible = fItems.Count > 0;
        }

        //
        // Properties
        //
        public bool IsVisible
        {
            get
            {
                return fVisible;
            }
            set
            {
                if (SetProperty(ref fVisible, value))
                {
                    OnPropertyChanged(() => IsVisible);
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                return fOpen;
            }
            set
            {
                if (SetProperty(ref fOpen, value))
                {
                    OnPropertyChanged(() => IsOpen);
                }
            }
        }

        /// <summary>
        /// This is the base type of the menu currently shown, and it is Real while the busy menu is
        /// up.
        /// </summary>
        public CmsType BaseType
        {
            get
            {
                return fBaseType;
            }
        }

        public IEnumerable<MenuItemModel> Items
        {
            get
            {
                return fItems;
            }
        }

        /// <summary>
        /// This must run before Update, which reads these menus.
        /// </summary>
        public void Initialize(ObjectMenu factory, Action<string> handle)
        {
            var command = new DelegateCommand<string>(handle);
            fBusyMenu = factory.CreateBusyMenu(command);
            fCreateMenu = factory.CreateCreateMenu(command);
            fFolderMenu = factory.CreateFolderMenu(command);
            fDocumentMenu = factory.CreateDocumentMenu(command);
            fVdmMenu = factory.CreateVdmMenu(command);
        }

        public void Update(CmsType baseType, IEnumerable<string> actions, bool busy)
        {
            // Busy takes priority over everything else. Example: a Folder update followed by
            // another Folder update only refreshes the flags in place, and a Document update after
            // that swaps in the document menu.
            if (busy)
            {
                _UpdateWithBusyMenu();
            }
            else if (fBusyShown || (fBaseType != baseType) || fItems.IsEmpty())
            {
                _UpdateWithItemMenu(baseType, actions);
            }
            else
            {
                _Update(fItems, actions);
            }
            IsVisible = fItems.Count() > 0;
        }

        void _UpdateWithBusyMenu()
        {
            // Marking the busy menu as shown makes the next non-busy update rebuild the menu.
            fBusyShown = true;
            fBaseType = CmsType.Real;
            fItems.ReplaceRange(fBusyMenu);
        }

        void _UpdateWithItemMenu(CmsType baseType, IEnumerable<string> actions)
        {
            fBusyShown = false;
            fBaseType = baseType;
            ObservableCollection<MenuItemModel> items = null;
            // A base type that has no menu empties Items, which hides the menu.
            switch (baseType)
            {
                case CmsType.Real:
                    items = fCreateMenu;
                    break;

                case CmsType.Folder:
                    items = fFolderMenu;
                    break;

                case CmsType.Document:
                    items = fDocumentMenu;
                    break;

                case CmsType.Vdm:
                    items = fVdmMenu;
                    break;
            }
            if (items != null)
            {
                // The flags are set before the items are shown.
                _Update(items, actions);
                fItems.ReplaceRange(items);
            }
            else
            {
                fItems.Clear();
            }
        }

        void _Update(ObservableCollection<MenuItemModel> items, IEnumerable<string> actions)
        {
            items.ForEach(item => _Update(item, actions));
        }

        void _Update(MenuItemModel item, IEnumerable<string> actions)
        {
            if (item == null)
            {
                return;
            }
            // A group recurses into its children and is enabled only if at least one child is
            // enabled.
            if (item.HasItems)
            {
                _Update(item.Items, actions);
                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                // A leaf is enabled exactly when its key is among the actions, so an empty list
                // disables every leaf.
                var can = actions.FirstOrDefault(a => (a == item.Key)) != null;
                item.IsEnabled = can;
            }
        }
    }
}
