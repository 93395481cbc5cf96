using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;

namespace DalveRo.DS.Resman.Docbase
{
    /// <summary>
    /// Builds the context menus of the tree and the list. Each key is the action the query side
    /// allows (FetchActions) and the command parameter; its text is "Menu_" + key. A null entry
    /// marks a separator. Every call builds new items, so no two menus share one.
    /// </summary>
    internal sealed class ObjectMenu
    {
        private INls fNls;

        public ObjectMenu(INls nls)
        {
            fNls = nls;
        }

        /// <summary>
        /// The stop item is enabled from the start, since the busy menu is never updated.
        /// </summary>
        public ObservableCollection<MenuItemModel> CreateBusyMenu(DelegateCommand<string> cmd)
        {
            var item = _CreateItem("StopBusy", cmd);
            item.IsEnabled = true;
            return new ObservableCollection<MenuItemModel> { item };
        }

        /// <summary>
        /// The menu of the list's background: what can be done in the folder the list shows.
        /// </summary>
        public ObservableCollection<MenuItemModel> CreateCreateMenu(DelegateCommand<string> cmd)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Import", cmd),
                null,
                _OrganizeMenu(cmd),
                null,
                _CreateItem("RefreshFolder", cmd)
            };
        }

        public ObservableCollection<MenuItemModel> CreateFolderMenu(DelegateCommand<string> cmd)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Import", cmd),
                _CreateItem("Delete", cmd),
                null,
                _OrganizeMenu(cmd),
                null,
                _CreateItem("Properties", cmd),
                null,
                _CreateItem("RefreshFolder", cmd)
            };
        }

        public ObservableCollection<MenuItemModel> CreateDocumentMenu(DelegateCommand<string> cmd)
        {
            return _ObjectMenu(cmd, "RefreshDocument");
        }

        public ObservableCollection<MenuItemModel> CreateVdmMenu(DelegateCommand<string> cmd)
        {
            var menu = _ObjectMenu(cmd, "RefreshVdm");
            // The virtual-document views follow ViewRemote.
            menu.Insert(7, _CreateItem("ViewVdm", cmd));
            menu.Insert(8, _CreateItem("ViewVdmRemote", cmd));
            return menu;
        }

        private ObservableCollection<MenuItemModel> _ObjectMenu(DelegateCommand<string> cmd, string refresh)
        {
            return new ObservableCollection<MenuItemModel>
            {
                _CreateMenu(cmd),
                _CreateItem("Import", cmd),
                _CreateItem("Delete", cmd),
                null,
                _CreateItem("Edit", cmd),
                _CreateItem("View", cmd),
                _CreateItem("ViewRemote", cmd),
                null,
                _CreateItem("Checkout", cmd),
                _CreateItem("Checkin", cmd),
                _CreateItem("CancelCheckout", cmd),
                null,
                _OrganizeMenu(cmd),
                _CreateItem("Export", cmd),
                null,
                _CreateItem("Properties", cmd),
                null,
                _CreateItem(refresh, cmd)
            };
        }

        /// <summary>
        /// The parent has no command: it is enabled when one of its entries is.
        /// </summary>
        private MenuItemModel _CreateMenu(DelegateCommand<string> cmd)
        {
            return _CreateItem("Create")
                .Add(_CreateItem("CreateDocument", cmd))
                .Add(_CreateItem("CreateFolder", cmd));
        }

        private MenuItemModel _OrganizeMenu(DelegateCommand<string> cmd)
        {
            return _CreateItem("Organize")
                .Add(_CreateItem("AddToClipboard", cmd))
                .Add(_CreateItem("ViewClipboard", cmd))
                .Add(_CreateItem("CopyHere", cmd))
                .Add(_CreateItem("MoveHere", cmd));
        }

        private MenuItemModel _CreateItem(string key, ICommand cmd = null)
        {
            return new MenuItemModel(key, cmd) { Name = fNls.MenuName(key) };
        }
    }
}
