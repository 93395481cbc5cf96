/*
 * Keeps one item list for the tree's context menu and fills it from one of four prebuilt menus: a
 * busy menu, or a folder, document or virtual-document menu picked by the selected object's base
 * type. Initialize must run first, since it builds all four menus from the factory around one
 * shared command. Each Update shows the busy menu, re-enables the entries already shown when the
 * base type is unchanged, or switches menus. Enabling walks submenus recursively, and IsVisible
 * follows whether the list ended up non-empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// Context menu of the tree: shows the busy, folder, document or virtual-document menu and
    /// enables each entry the server allows.
    /// </summary>
    internal sealed class ObjectTreeMenu : BindableBase
    {
        /// <summary>
        /// Built once by Initialize and reused on every later update rather than rebuilt.
        /// </summary>
        private ObservableCollection<MenuItemModel> fBusyMenu;
        private ObservableCollection<MenuItemModel> fFolderMenu;
        private ObservableCollection<MenuItemModel> fDocumentMenu;
        private ObservableCollection<MenuItemModel> fVdmMenu;
        /// <summary>
        /// The list the view binds to; it starts empty and Update refills it from one of the four
        /// menus.
        /// </summary>
        private ObservableCollection<MenuItemModel> fItems = new ObservableCollection<MenuItemModel>();
        private bool fVisible;
        private bool fOpen;
        /// <summary>
        /// Base type whose menu fItems now holds; set to None by a busy update, which forces the
        /// next non-busy update to switch menus.
        /// </summary>
        private CmsType fBaseType;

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

        public IEnumerable<MenuItemModel> Items => fItems;

        /// <summary>
        /// One command serves every entry of all four menus, so handle receives only the entry's
        /// string parameter and must tell the entries apart by it.
        /// </summary>
        public void Initialize(ObjectMenu factory, Action<string> handle)
        {
            var command = new DelegateCommand<string>(handle);
            fBusyMenu = factory.CreateBusyMenu(command);
            fFolderMenu = factory.CreateFolderMenu(command);
            fDocumentMenu = factory.CreateDocumentMenu(command);
            fVdmMenu = factory.CreateVdmMenu(command);
        }

        /// <summary>
        /// Example: selecting a Document twice in a row, with a non-empty list, takes the middle
        /// branch and only re-enables entries; selecting a Folder next switches to the folder menu.
        /// </summary>
        public void Update(CmsType baseType, IEnumerable<string> actions, bool busy)
        {
            if (busy)
            {
                // None matches no item menu, so the next update rebuilds the item list.
                fBaseType = CmsType.None;
                // The busy menu is shown as built: its entries are not checked against actions.
                fItems.ReplaceRange(fBusyMenu);
            }
            else if (fBaseType == baseType && !fItems.IsEmpty())
            {
                // Same menu as before, so only enable states change and the list is not refilled.
                _Update(fItems, actions);
            }
            else
            {
                _UpdateWithItemMenu(baseType, actions);
            }
            // False when the base type has no menu, so the menu is hidden rather than shown empty.
            IsVisible = fItems.Count > 0;
        }

        /// <summary>
        /// Cabinet and Folder share the folder menu; any other type leaves menu null and empties
        /// the list.
        /// </summary>
        private void _UpdateWithItemMenu(CmsType baseType, IEnumerable<string> actions)
        {
            fBaseType = baseType;
            ObservableCollection<MenuItemModel> menu = null;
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
                // Enabling runs before the copy into fItems, so the new menu arrives with its
                // states already set.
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
        /// A submenu is enabled when any child is; an entry when its key is among the actions.
        /// Null entries are separators.
        /// </summary>
        private void _Update(MenuItemModel item, IEnumerable<string> actions)
        {
            if (item == null)
            {
                return;
            }
            if (item.HasItems)
            {
                _Update(item.Items, actions);
                // Children are updated first so Any sees their new states; a submenu whose
                // children are all disabled ends up disabled.
                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                // Keys are matched exactly; when actions is empty, every plain entry is disabled.
                item.IsEnabled = actions.Contains(item.Key);
            }
        }
    }
}
