/*
 * Builds the context-menu item lists for the busy state, folders, documents and VDM objects. Each
 * item gets its key and the shared command, and its display name comes from the localized strings
 * under "Menu_" plus the key. Null entries sit between groups of items. Document and VDM menus
 * share the create, delete and version groups and differ only in their refresh key.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalveRo.DS.Common;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Wpf.Commands;

namespace DalveRo.DS.Select
{
	sealed class ObjectMenu
	{
		public ObjectMenu(IImages images, INls nls) {
			fImages = images;
			fNls = nls;
		}

		public ObservableCollection<MenuItemModel> CreateBusyMenu(DelegateCommand<string> cmd) {
			MenuItemModel item = _CreateItem("StopBusy", cmd);
			// Only the busy item is enabled explicitly; every other item keeps MenuItemModel's
			// default.
			item.IsEnabled = true;
			return new ObservableCollection<MenuItemModel>() { item };
		}

		public ObservableCollection<MenuItemModel> CreateFolderMenu(DelegateCommand<string> cmd) {
			return new ObservableCollection<MenuItemModel>() {
				_CreateMenu(cmd),
				_CreateItem("Delete", cmd),
				null,
				_CreateItem("Properties", cmd),
				null,
				_CreateItem("RefreshFolder", cmd)
			};
		}

		public ObservableCollection<MenuItemModel> CreateDocumentMenu(DelegateCommand<string> cmd) {
			ObservableCollection<MenuItemModel> menu = new ObservableCollection<MenuItemModel>() {
				_CreateMenu(cmd),
				_CreateItem("Delete", cmd),
				null
			};
			// The version group (edit, view, check-in, checkout, cancel checkout) is inserted
			// between the delete and properties groups.
			menu.AddRange(_VersionMenu(cmd));
			menu.Add(null);
			menu.Add(_CreateItem("Properties", cmd));
			menu.Add(null);
			menu.Add(_CreateItem("RefreshDocument", cmd));
			return menu;
		}

		public ObservableCollection<MenuItemModel> CreateVdmMenu(DelegateCommand<string> cmd) {
			ObservableCollection<MenuItemModel> menu = new ObservableCollection<MenuItemModel>() {
				_CreateMenu(cmd),
				_CreateItem("Delete", cmd),
				null
			};
			menu.AddRange(_VersionMenu(cmd));
			menu.Add(null);
			menu.Add(_CreateItem("Properties", cmd));
			menu.Add(null);
			menu.Add(_CreateItem("RefreshVdm", cmd));
			return menu;
		}
		#region Private

		private MenuItemModel _CreateMenu(DelegateCommand<string> cmd) {
			// The parent "Create" item has no command; only its two children carry cmd. Add
			// returns the parent, which lets the calls chain.
			return _CreateItem("Create", null)
				.Add(_CreateItem("CreateDocument", cmd))
				.Add(_CreateItem("CreateFolder", cmd));
		}

		private ObservableCollection<MenuItemModel> _VersionMenu(DelegateCommand<string> cmd) {
			return new ObservableCollection<MenuItemModel>() {
				_CreateItem("Edit", cmd),
				_CreateItem("View", cmd),
				_CreateItem("Checkin", cmd),
				_CreateItem("Checkout", cmd),
				_CreateItem("CancelCheckout", cmd)
			};
		}

		private MenuItemModel _CreateItem(string key, ICommand cmd = null) {
			// A missing localized entry depends on how fNls answers an unknown key; the key itself
			// is also handed to MenuItemModel.
			return new MenuItemModel(key, cmd) { Name = fNls["Menu_" + key] };
		}
		private IImages fImages;
		private INls fNls;
		#endregion Private
	}
}
