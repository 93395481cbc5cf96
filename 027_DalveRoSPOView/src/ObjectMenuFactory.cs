/*
 * Builds the context menus for the object kinds and states the view shows, composing each menu
 * from small shared groups. _Create makes every item from a key that is both the item's identity
 * and its label lookup in the "Actions" text table, with an optional icon key. All items of one
 * menu share the command the caller passes in. Each call builds fresh item objects, so two menus
 * never share an item.
 */
using System.Windows.Input;
using System.Collections.Generic;
using DalveRo.Asset;
using DalveRo.Kit;
using DalveRo.Kit.Wpf.Mvvm;

namespace DalveRo.SPO.View
{
    sealed class ObjectMenuFactory : IObjectMenuFactory
    {
        public ObjectMenuFactory(IImages images, INls nls)
        {
            fImages = images;
            // nls.Create returns an object that is cast here to a string-to-object dictionary; any
            // other type makes the constructor throw InvalidCastException.
            fNls = (IDictionary<string, object>)nls.Create("Actions");
        }

        #region IObjectMenuFactory members

        public MenuItemCollection CreateBusyMenu(ICommand cmd)
        {
            var   item = _Create("StopWork", cmd, Assets.Remove);
            // Enabled explicitly; the other menus, apart from the site-actions menu, leave
            // IsEnabled as MenuItemViewModel sets it.
            item.IsEnabled = true;
            return new MenuItemCollection(item);
        }

        public MenuItemCollection CreateGeneralMenu(ICommand cmd)
        {
            // In the initializer form, the null entries need the MenuItemViewModel cast to pick
            // that Add overload over the one taking a MenuItemCollection. They stand where the
            // chained menus call Separator(). The trailing Add appends the clipboard group after
            // the last null.
            return new MenuItemCollection
            {
                _RefreshItem(cmd),
                _CopyDataItem(cmd),
                (MenuItemViewModel)(null),
                _CreateMenu(cmd),
                _ImportItem(cmd),
                (MenuItemViewModel)(null),
            }
            .Add(_ClipboardMenu(cmd));
        }

        public MenuItemCollection CreateWebMenu(ICommand cmd)
        {
            // Starts from the Refresh, CopyData and Collapse group and adds DeleteEntry at its
            // end, with no separator between them.
            var       b = _RefreshBundleMenu(cmd);
            b.AddItem(_Create("DeleteEntry", cmd, Assets.Remove));
            return b;
        }

        public MenuItemCollection CreateDocLibMenu(ICommand cmd)
        {
            // Add takes a whole MenuItemCollection group, AddItem takes a single item, and each
            // returns a MenuItemCollection so the chain can continue. Compared with the folder
            // menu, this one has no Export, Rename, Recycle or Properties.
            return new MenuItemCollection()
                .Add(_RefreshBundleMenu(cmd))
                .Separator()
                .AddItem(_CreateMenu(cmd))
                .AddItem(_ImportItem(cmd))
                .Separator()
                .AddItem(_Create("DeleteEntry", cmd, Assets.Remove))
                .Separator()
                .Add(_ClipboardMenu(cmd))
                .Separator()
                .AddItem(_SearchItem(cmd))
                .AddItem(_RunSearchPlanMenu())
                ;
        }

        public MenuItemCollection CreateFolderMenu(ICommand cmd)
        {
            // Identical in items and order to CreateDocSetMenu, so editing only one of them makes
            // the two menus differ.
            return new MenuItemCollection()
                .Add(_RefreshBundleMenu(cmd))
                .Separator()
                .AddItem(_CreateMenu(cmd))
                .AddItem(_ImportItem(cmd))
                .AddItem(_ExportItem(cmd))
                .Separator()
                .AddItem(_Create("Rename", cmd, Assets.Rename))
                .AddItem(_Create("Recycle", cmd, Assets.DeleteFolder))
                .AddItem(_Create("DeleteEntry", cmd, Assets.Remove))
                .AddItem(_PropertiesItem(cmd))
                .Separator()
                .Add(_ClipboardMenu(cmd))
                .Separator()
                .AddItem(_SearchItem(cmd))
                .AddItem(_RunSearchPlanMenu())
                ;
        }

        public MenuItemCollection CreateDocSetMenu(ICommand cmd)
        {
            return new MenuItemCollection()
                .Add(_RefreshBundleMenu(cmd))
                .Separator()
                .AddItem(_CreateMenu(cmd))
                .AddItem(_ImportItem(cmd))
                .AddItem(_ExportItem(cmd))
                .Separator()
                .AddItem(_Create("Rename", cmd, Assets.Rename))
                .AddItem(_Create("Recycle", cmd, Assets.DeleteFolder))
                .AddItem(_Create("DeleteEntry", cmd, Assets.Remove))
                .AddItem(_PropertiesItem(cmd))
                .Separator()
                .Add(_ClipboardMenu(cmd))
                .Separator()
                .AddItem(_SearchItem(cmd))
                .AddItem(_RunSearchPlanMenu())
                ;
        }

        public MenuItemCollection CreateDocumentMenu(ICommand cmd)
        {
            // Starts with single Refresh and CopyData items rather than the bundle, so it has no
            // Collapse. It adds the Edit/View and version groups, has no DeleteEntry, and shows
            // Recycle with the Remove icon.
            return new MenuItemCollection()
                .AddItem(_RefreshItem(cmd))
                .AddItem(_CopyDataItem(cmd))
                .Separator()
                .AddItem(_CreateMenu(cmd))
                .AddItem(_ImportItem(cmd))
                .AddItem(_ExportItem(cmd))
                .Separator()
                .Add(_ContentMenu(cmd))
                .Separator()
                .Add(_VersionMenu(cmd))
                .Separator()
                .AddItem(_Create("Rename", cmd, Assets.Rename))
                .AddItem(_Create("Recycle", cmd, Assets.Remove))
                .AddItem(_PropertiesItem(cmd))
                .Separator()
                .Add(_ClipboardMenu(cmd))
                .Separator()
                .AddItem(_SearchItem(cmd))
                .AddItem(_RunSearchPlanMenu())
                ;
        }

        public MenuItemCollection CreateMixedMenu(ICommand cmd)
        {
            // Has no Rename, Properties, content, version or search items, but has both Recycle
            // and DeleteEntry ahead of the clipboard group.
            return new MenuItemCollection
            {
                _RefreshItem(cmd),
                _CopyDataItem(cmd),
                (MenuItemViewModel)(null),
                _CreateMenu(cmd),
                _ImportItem(cmd),
                _ExportItem(cmd),
                (MenuItemViewModel)(null),
                _Create("Recycle", cmd,Assets.Remove),
                _Create("DeleteEntry", cmd, Assets.Remove),
            }
            .Add(_ClipboardMenu(cmd))
                ;
        }

        public MenuItemCollection CreateSiteActionsMenu(ICommand cmd)
        {
            var m = new MenuItemCollection
            {
                _Create("RequestNewWorkSet", cmd),
                (MenuItemViewModel)null,
                _Create("RequestOpenWorkSet", cmd),
                _Create("OpenRecentWorkSet", cmd),
                (MenuItemViewModel)null,
                _Create("RequestSaveWorkSetAs", cmd),
                (MenuItemViewModel)null,
                _Create("ViewMyFiles", cmd, Assets.MyLock),
                _Create("ViewClipboard", cmd, Assets.Clipboard),
                _Create("ViewRecycleBin", cmd, Assets.RecycleBin),
            };
            // Called on the whole collection before it is returned, the counterpart of
            // CreateBusyMenu setting IsEnabled on its one item.
            m.Enable();
            return m;
        }

        #endregion

        #region private members

        /// <summary>
        /// Image source; only its App indexer is read, in _Create.
        /// </summary>
        private readonly IImages fImages;
        /// <summary>
        /// Label table from the "Actions" text set, keyed by the same strings as the menu item
        /// keys.
        /// </summary>
        private readonly IDictionary<string, object> fNls;

        /// <summary>
        /// Refresh, CopyData and Collapse as one group. The container menus and CreateWebMenu start
        /// with it, while the document, general and mixed menus use the single items without
        /// Collapse.
        /// </summary>
        private MenuItemCollection _RefreshBundleMenu(ICommand cmd)
        {
            return new MenuItemCollection
            {
                _RefreshItem(cmd),
                _CopyDataItem(cmd),
                _CollapseItem(cmd),
            };
        }


        /// <summary>
        /// A parent item with no command or icon, whose two children carry the command;
        /// _CopyDataItem is built the same way.
        /// </summary>
        private MenuItemViewModel _CreateMenu(ICommand cmd)
        {
            return _Create("Create")
                .Add(_Create("CreateDocument", cmd, Assets.CreateDocument))
                .Add(_Create("CreateFolder", cmd, Assets.CreateFolder))
                ;
        }

        private MenuItemCollection _ContentMenu(ICommand cmd)
        {
            return new MenuItemCollection
            {
                _Create("Edit", cmd, Assets.EditDocument),
                _Create("View", cmd, Assets.ViewDocument),
            };
        }

        /// <summary>
        /// Retract is the only version item without an icon key.
        /// </summary>
        private MenuItemCollection _VersionMenu(ICommand cmd)
        {
            return new MenuItemCollection
            {
                _Create("Checkout", cmd, Assets.CheckOut),
                _Create("Checkin", cmd, Assets.CheckIn),
                _Create("Revert", cmd, Assets.Revert),
                _Create("Publish", cmd, Assets.Publish),
                _Create("Retract", cmd),
            };
        }

        private MenuItemCollection _ClipboardMenu(ICommand cmd)
        {
            return new MenuItemCollection
            {
                _Create("AddToClipboard", cmd, Assets.AddToClipboard),
                _Create("ViewClipboard", cmd, Assets.Clipboard),
                (MenuItemViewModel)null,
                _Create("CopyHere", cmd, Assets.CopyHere),
                _Create("MoveHere", cmd, Assets.MoveHere),
            };
        }

        private MenuItemViewModel _ImportItem(ICommand cmd)
        {
            return _Create("Import", cmd, Assets.Import);
        }

        private MenuItemViewModel _ExportItem(ICommand cmd)
        {
            return _Create("Export", cmd, Assets.Export);
        }

        private MenuItemViewModel _RefreshItem(ICommand cmd)
        {
            return _Create("Refresh", cmd, Assets.Refresh);
        }

        private MenuItemViewModel _CopyDataItem(ICommand cmd)
        {
            return _Create("CopyData")
                .Add(_Create("CopyId", cmd))
                .Add(_Create("CopyPath", cmd))
                .Add(_Create("CopyUrl", cmd));
        }

        private MenuItemViewModel _PropertiesItem(ICommand cmd)
        {
            return _Create("Properties", cmd, Assets.Properties);
        }

        private MenuItemViewModel _SearchItem(ICommand cmd)
        {
            return _Create("StartSearch", cmd, Assets.Search);
        }

        private MenuItemViewModel _RunSearchPlanMenu()
        {
            return _Create("RunSearchPlan");
        }

        private MenuItemViewModel _CollapseItem(ICommand cmd)
        {
            return _Create("Collapse", cmd, Assets.Collapse);
        }

        /// <summary>
        /// For example, _Create("Rename", cmd, Assets.Rename) yields an item keyed "Rename" that
        /// holds cmd, is named by fNls["Rename"] and has the icon fImages.App[Assets.Rename]. The
        /// IDictionary indexer throws KeyNotFoundException when a key is missing from the label
        /// table, and a value that is not a string leaves Name null.
        /// </summary>
        private MenuItemViewModel _Create(string key, ICommand cmd = null, string imgKey = null) => new MenuItemViewModel(key, cmd)
        {
            Name = fNls[key] as string,
            Icon = fImages.App[imgKey],
        };
        #endregion
    }
}
