/*
 * Context menu model that shows one of four menu trees made by the factory: busy, folder, document
 * or VDM. It loads the chosen tree into the bound Items collection and enables each entry by
 * whether its key appears in the latest action list. Initialize must run before Update, since the
 * trees are null until then. fBaseType records which tree is loaded, so an update with the same
 * type only re-enables the entries already shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Select
{
    internal sealed class ObjectListMenu : BindableBase
    {
        private ObservableCollection<MenuItemModel> fBusyMenu;

        private ObservableCollection<MenuItemModel> fFolderMenu;

        private ObservableCollection<MenuItemModel> fDocumentMenu;

        private ObservableCollection<MenuItemModel> fVdmMenu;

        private ObservableCollection<MenuItemModel> fItems = new ObservableCollection<MenuItemModel>();

        private bool fVisible;

        private bool fOpen;

        private CmsType fBaseType;

        public ObjectListMenu()
        {
            // fItems is empty here, so the menu starts hidden.
            IsVisible = fItems.Count > 0;
        }

        public bool IsVisible
        {
            get { return fVisible; }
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
            get { return fOpen; }
            set
            {
                if (SetProperty(ref fOpen, value))
                {
                    OnPropertyChanged(() => IsOpen);
                }
            }
        }

        public IEnumerable<MenuItemModel> Items
        {
            get { return fItems; }
        }

        public void Initialize(ObjectMenu factory, Action<string> handle)
        {
            // Every entry in all four trees shares this one command, which passes its string
            // parameter on to handle.
            var cmd = new DelegateCommand<string>(handle);
            fBusyMenu = factory.CreateBusyMenu(cmd);
            fFolderMenu = factory.CreateFolderMenu(cmd);
            fDocumentMenu = factory.CreateDocumentMenu(cmd);
            fVdmMenu = factory.CreateVdmMenu(cmd);
        }

        public void Update(CmsType baseType, IEnumerable<string> actions, bool busy)
        {
            // The busy state takes precedence. It sets fBaseType to Invalid, so a later Folder
            // update goes to _UpdateWithItemMenu and loads the folder tree again.
            if (busy)
            {
                _UpdateWithBusyMenu();
            }
            else if (fBaseType == baseType)
            {
                _Update(fItems, actions);
            }
            else
            {
                _UpdateWithItemMenu(baseType, actions);
            }
            // The menu is visible only when at least one entry is loaded.
            IsVisible = fItems.Count() > 0;
        }

        private void _UpdateWithBusyMenu()
        {
            fBaseType = CmsType.Invalid;
            fItems.ReplaceRange(fBusyMenu);
        }

        private void _UpdateWithItemMenu(CmsType baseType, IEnumerable<string> actions)
        {
            fBaseType = baseType;
            ObservableCollection<MenuItemModel> menus = null;
            switch (baseType)
            {
                case CmsType.Folder:
                    menus = fFolderMenu;
                    break;
                case CmsType.Document:
                    menus = fDocumentMenu;
                    break;
                case CmsType.Model:
                    menus = fVdmMenu;
                    break;
            }
            // A type other than Folder, Document or Model empties the menu. Its type is still
            // recorded, so a repeated update of that type finds nothing to enable.
            if (menus != null)
            {
                _Update(menus, actions);
                fItems.ReplaceRange(menus);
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

        private void _Update(MenuItemModel item, IEnumerable<string> actions)
        {
            if (item == null) return;
            if (item.HasItems)
            {
                _Update(item.Items, actions);
                // Children are updated first; a submenu is enabled when at least one child ended
                // up enabled, which applies recursively at every depth.
                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                // A leaf entry is enabled only if its Key equals one of the actions, compared as
                // an exact ordinal string match.
                var isEnabled = actions.FirstOrDefault(a => a == item.Key) != null;
                item.IsEnabled = isEnabled;
            }
        }
    }
}
