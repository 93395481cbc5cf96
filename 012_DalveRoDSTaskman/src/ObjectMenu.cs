/*
 * Builds the context menu item trees for each kind of list object. Every entry is a MenuItemModel
 * keyed by an action name, labelled through INls.MenuName and bound to the command passed in, with
 * null entries placed between groups. Each Create call builds new item objects, so the menus it
 * returns share no items with one another.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DalveRo.DS.Common;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;

namespace DalveRo.DS.Taskman
{
    internal sealed class ObjectMenu
    {
        private IImages fImages;
        private INls fNls;

        public ObjectMenu(IImages images, INls nls)
        {
            fImages = images;
            fNls = nls;
        }

        public ObservableCollection<MenuItemModel> CreateBusyMenu(DelegateCommand<string> cmd)
        {
            var m1 = _CreateItem("StopBusy", cmd);
            // Only the busy menu presets IsEnabled; for the other menus, ObjectListMenu sets it
            // from the allowed actions.
            m1.IsEnabled = true;

            return new ObservableCollection<MenuItemModel> { m1 };
        }

        public ObservableCollection<MenuItemModel> CreateFolderMenu(DelegateCommand<string> cmd)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Delete", cmd),
                null,
                _CreateItem("Properties", cmd),
                null,
                _CreateItem("RefreshFolder", cmd)
            };
        }

        /// <summary>
        /// The document and VDM menus have the same layout and differ only in the last key,
        /// RefreshDocument or RefreshVdm.
        /// </summary>
        public ObservableCollection<MenuItemModel> CreateDocumentMenu(DelegateCommand<string> cmd)
        {
            var menu = new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Delete", cmd),
                null
            };

            menu.AddRange(_VersionMenu(cmd));

            menu.Add(null);

            menu.AddRange(_CheckinCheckoutMenu(cmd));

            menu.Add(null);
            menu.Add(_CreateItem("Properties", cmd));

            menu.Add(null);
            menu.Add(_CreateItem("RefreshDocument", cmd));

            return menu;
        }

        public ObservableCollection<MenuItemModel> CreateVdmMenu(DelegateCommand<string> cmd)
        {
            var menu = new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Delete", cmd),
                null
            };

            menu.AddRange(_VersionMenu(cmd));

            menu.Add(null);

            menu.AddRange(_CheckinCheckoutMenu(cmd));

            menu.Add(null);
            menu.Add(_CreateItem("Properties", cmd));

            menu.Add(null);
            menu.Add(_CreateItem("RefreshVdm", cmd));

            return menu;
        }

        public ObservableCollection<MenuItemModel> CreateMixedMenu(DelegateCommand<string> cmd)
        {
            // Objects of mixed types get no Create, Delete or refresh entries, only the version
            // group, the check-in/out group and Properties.
            var menu = new ObservableCollection<MenuItemModel>();

            menu.AddRange(_VersionMenu(cmd));

            menu.Add(null);

            menu.AddRange(_CheckinCheckoutMenu(cmd));

            menu.Add(null);
            menu.Add(_CreateItem("Properties", cmd));

            return menu;
        }

        // Helpers

        private MenuItemModel _CreateMenu(DelegateCommand<string> cmd)
        {
            // The Create parent gets no command. Only its two children carry one, and
            // ObjectListMenu derives the parent's enabled state from them.
            return _CreateItem("Create")
                .Add(_CreateItem("CreateDocument", cmd))
                .Add(_CreateItem("CreateFolder", cmd));
        }

        /// <summary>
        /// Each call returns new items, so the document menu and the VDM menu each hold their own
        /// copies of these entries.
        /// </summary>
        private ObservableCollection<MenuItemModel> _VersionMenu(DelegateCommand<string> cmd)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateItem("Edit", cmd),
                _CreateItem("View", cmd),
                _CreateItem("ViewRemote", cmd),
                _CreateItem("ViewVdm", cmd),
                _CreateItem("ViewVdmRemote", cmd),
            };
        }

        private ObservableCollection<MenuItemModel> _CheckinCheckoutMenu(DelegateCommand<string> cmd)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateItem("Checkin", cmd),
                _CreateItem("Checkout", cmd),
                _CreateItem("CancelCheckout", cmd)
            };
        }

        /// <summary>
        /// The key serves both as the action name compared against the allowed actions and as the
        /// lookup key for the display name.
        /// </summary>
        private MenuItemModel _CreateItem(string key, System.Windows.Input.ICommand cmd = null)
            =>
            new MenuItemModel(key, cmd)
            {
                Name = fNls.MenuName(key)
            };
    }
}
