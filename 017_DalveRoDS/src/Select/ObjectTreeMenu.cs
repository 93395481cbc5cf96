/*
 * Holds the tree's context menu. The factory builds four menus once, and they share one command
 * that calls the tree's action handler. Update swaps or re-enables them as ActionsFetched replies
 * arrive. A busy reply shows the busy menu, and a reply for the same base type only re-enables
 * items in place. A new type picks the folder, document or VDM menu.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Extensions;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectTreeMenu : BindableBase
    {
        private ObservableCollection<MenuItemModel> fBusyMenu;
        private ObservableCollection<MenuItemModel> fFolderMenu;
        private ObservableCollection<MenuItemModel> fDocumentMenu;
        private ObservableCollection<MenuItemModel> fVdmMenu;
        private ObservableCollection<MenuItemModel> fItems = new ObservableCollection<MenuItemModel>();
        private bool fVisible;
        private bool fOpen;
        /// <summary>
        /// Base type of the menu last shown. It is 0 after the busy menu, so the next non-busy
        /// update rebuilds the item menu.
        /// </summary>
        private CmsType fBaseType;

        public ObjectTreeMenu()
        {
            // fItems is empty here, so the menu starts hidden.
            IsVisible = fItems.Count > 0;
        }

        public bool IsVisible
        {
            get { return fVisible; }
            set { if (SetProperty(ref fVisible, value)) OnPropertyChanged(() => IsVisible); }
        }

        public bool IsOpen
        {
            get { return fOpen; }
            set { if (SetProperty(ref fOpen, value)) OnPropertyChanged(() => IsOpen); }
        }

        public IEnumerable<MenuItemModel> Items
        {
            get { return fItems; }
        }

        public void Initialize(ObjectMenu factory, Action<string> handle)
        {
            var command = new DelegateCommand<string>(handle);
            fBusyMenu = factory.CreateBusyMenu(command);
            fFolderMenu = factory.CreateFolderMenu(command);
            fDocumentMenu = factory.CreateDocumentMenu(command);
            fVdmMenu = factory.CreateVdmMenu(command);
        }

        public void Update(CmsType baseType, IEnumerable<string> actions, bool busy)
        {
            if (busy)
            {
                _UpdateWithBusyMenu();
            }
            else if (fBaseType == baseType)
            {
                // For the same base type, the shown items are only re-enabled from the new
                // actions.
                _Update(fItems, actions);
            }
            else
            {
                _UpdateWithItemMenu(baseType, actions);
            }
            IsVisible = fItems.Count() > 0;
        }

        private void _UpdateWithBusyMenu()
        {
            fBaseType = 0;
            fItems.ReplaceRange(fBusyMenu);
        }

        private void _UpdateWithItemMenu(CmsType baseType, IEnumerable<string> actions) {
            fBaseType = baseType;
            ObservableCollection<MenuItemModel> menu = null;
            // Cabinets and folders share the folder menu. Any other type clears the items, which
            // hides the menu.
            switch (baseType)
            {
            case CmsType.Cabinet:
            case CmsType.Folder:
                menu = fFolderMenu;
                break;
            case CmsType.Document:
                menu = fDocumentMenu;
                break;
            case CmsType.Vdm:
                menu = fVdmMenu;
                break;
            }
            if (menu != null)
            {
                // The chosen menu is enabled from the actions before fItems is replaced with it.
                _Update(menu, actions);
                fItems.ReplaceRange(menu);
            }
            else
            {
                fItems.Clear();
            }
        }

        private void _Update(ObservableCollection<MenuItemModel> items, IEnumerable<string> actions)
        {
            items.ForEach(item => _Update(item, actions));
        }

        /// <summary>
        /// A leaf is enabled when its Key appears in actions. A submenu is updated recursively and
        /// enabled when any child is enabled. Example: with actions ["Delete"], a Delete leaf is
        /// enabled and a submenu holding only Export is disabled.
        /// </summary>
        private void _Update(MenuItemModel item, IEnumerable<string> actions)
        {
            if (item == null)
            {
                return;
            }
            if (item.HasItems == true)
            {
                _Update(item.Items, actions);
                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                var enabled = actions.FirstOrDefault(a => a == item.Key) != null;
                item.IsEnabled = enabled;
            }

        }
    }
}
