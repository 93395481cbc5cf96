/*
 * Keeps the context menu for the selected list objects in step with their type, the actions
 * allowed on them and a busy flag. Initialize asks ObjectMenu for five prebuilt menus that share
 * one command. Update then copies the matching menu into the bound Items collection and enables
 * each entry whose key is among the allowed actions. Items shows the same item objects that the
 * cached menus hold, so enabling an entry changes it in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.DS.Taskman
{
    internal sealed class ObjectListMenu : BindableBase
    {
        private ObservableCollection<MenuItemModel> fBusyMenu;
        private ObservableCollection<MenuItemModel> fFolderMenu;
        private ObservableCollection<MenuItemModel> fDocumentMenu;
        private ObservableCollection<MenuItemModel> fVdmMenu;
        private ObservableCollection<MenuItemModel> fMixedMenu;

        private bool fVisible;
        private bool fOpen;

        private ObservableCollection<MenuItemModel> fItems = new ObservableCollection<MenuItemModel>();
        private CmsType fBaseType;

        /// <summary>
        /// Items starts empty, so the menu starts hidden.
        /// </summary>
        public ObjectListMenu() => IsVisible = fItems.Count > 0;

        public bool IsVisible
        {
            get => fVisible;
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
            get => fOpen;
            set
            {
                if (SetProperty(ref fOpen, value))
                {
                    OnPropertyChanged(() => IsOpen);
                }
            }
        }

        public IEnumerable<MenuItemModel> Items => fItems;

        // Methods

        public void Initialize(ObjectMenu factory, Action<string> handle)
        {
            // One command serves every entry and hands its string parameter to the caller's
            // handler.
            var cmd = new DelegateCommand<string>(handle);

            fBusyMenu = factory.CreateBusyMenu(cmd);
            fFolderMenu = factory.CreateFolderMenu(cmd);
            fDocumentMenu = factory.CreateDocumentMenu(cmd);
            fVdmMenu = factory.CreateVdmMenu(cmd);
            fMixedMenu = factory.CreateMixedMenu(cmd);
        }

        public void Update(CmsType baseType, IEnumerable<string> actions, bool busy)
        {
            if (busy)
            {
                _UpdateWithBusyMenu();
            }
            else
            {
                // When the type is the same as last time, the current entries are kept and only
                // their enabled state is recomputed.
                if (fBaseType == baseType)
                {
                    _Update(fItems, actions);
                }
                else
                {
                    _UpdateWithItemMenu(baseType, actions);
                }
            }

            // Visibility follows the entry count, and null entries count too; a type with no menu
            // clears Items and so hides the menu.
            IsVisible = fItems.Count() > 0;
        }

        private void _UpdateWithBusyMenu()
        {
            // Setting the type to Error makes a later non-busy Update with any other type load
            // that type's menu again instead of reusing the busy entries.
            fBaseType = CmsType.Error;
            fItems.ReplaceRange(fBusyMenu);
        }

        private void _UpdateWithItemMenu(CmsType baseType, IEnumerable<string> actions)
        {
            fBaseType = baseType;

            ObservableCollection<MenuItemModel> menu = null;

            switch (baseType)
            {
                case CmsType.Folder: menu = fFolderMenu;
                    break;

                case CmsType.Document: menu = fDocumentMenu;
                    break;

                case CmsType.Vdm: menu = fVdmMenu;
                    break;

                case CmsType.Mixed: menu = fMixedMenu;
                    break;
            }

            if (menu != null)
            {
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

        private void _Update(MenuItemModel item, IEnumerable<string> actions)
        {
            // Null entries are skipped.
            if (item == null)
            {
                return;
            }

            // A parent is enabled when at least one child ends up enabled. Example: with actions
            // {"CreateFolder"}, CreateDocument is disabled and CreateFolder is enabled, so Create
            // is enabled.
            if (item.HasItems)
            {
                _Update(item.Items, actions);
                item.IsEnabled = item.Items.Any(mi => mi.IsEnabled);
            }
            else
            {
                // A leaf is enabled only when its key appears in actions, compared with string ==.
                var enabled = actions.FirstOrDefault(a => a == item.Key) != null;
                item.IsEnabled = enabled;
            }
        }
    }
}
