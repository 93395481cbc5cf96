/*
 * Shows the view-mode cache entries from the provider, sorted by Name, and keeps the current
 * selection as a list of items. The selection arrives two ways: the SelectedItem binding supplies
 * one item, and SelectionChangedCommand supplies the control's whole selected list. The command
 * objects come from the factory, which calls back into the operations here. Delete, pin and unpin
 * act on the CacheIds of the selected list. Purge and open-folder act on the whole view cache.
 * UpdateCommandStates passes the list back to the factory, so command enabling follows the
 * selection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data;
using DalveRo.SP.Module.ControlPanel.Base;
using DalveRo.SP.Module.ControlPanel.Cache.Command;
using DalveRo.Wpf.Library.Command;
using DalveRo.Wpf.Library.Service;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Module.ControlPanel.Cache.ViewCache.Core
{
	internal class ViewCacheViewModel : ViewModelBase, IViewCacheViewModel, ICacheViewModel
	{
		private readonly IViewCacheCommandFactory fCommandFactory;
		private readonly ISpCacheProvider fCacheProvider;
		/// <summary>
		/// Written only through Replace and ReplaceRange by the two selection paths; read by the
		/// factory refresh and by _SelectedCacheIds.
		/// </summary>
		private readonly List<ISpCacheItemData> fSelectedItems = new List<ISpCacheItemData>();
		private ISpCacheItemData fSelectedItem;

		public ViewCacheViewModel(IXspServiceProvider xspProvider
			, IPrismServiceProvider prismProvider
			, IViewCacheCommandFactory commandFactory
			, ISpCacheProvider cacheProvider)
			: base(xspProvider, prismProvider)
		{
			fCommandFactory = commandFactory;
			fCacheProvider = cacheProvider;
			_InitializeCommands();
		}

		#region Properties

		public string CacheName
		{
			get { return L10NService[NlsKey.PageViewCache]; }
		}

		public ISpCacheItemData SelectedItem
		{
			get { return fSelectedItem; }
			set
			{
				if (SetValue(ref fSelectedItem, value, () => SelectedItem))
				{
					// A null selection is skipped in _SelectionChanged, so clearing SelectedItem
					// leaves the previous list in place.
					_SelectionChanged(fSelectedItem);
				}
			}
		}

		public IEnumerable<ISpCacheItemData> Items
		{
			// Queried from the provider on every get; nothing is cached in this class.
			get { return fCacheProvider.QueryCacheItemsData(OpenMode.View).OrderBy(x => x.Name); }
		}

		#endregion

		#region Commands

		public IEnumerable<ICommandViewModel> CommandCollection
		{
			get { return fCommandFactory.CommandCollection; }
		}

		public ICommand SelectionChangedCommand { get; private set; }

		#endregion

		#region ICacheViewModel Implementation

		public void UpdateCommandStates(object target)
		{
			fCommandFactory.RefreshCommandStates(fSelectedItems);
		}

		public void DeleteCacheItems()
		{
			// _SelectedCacheIds is a lazy Select, so the ids reflect fSelectedItems at the moment
			// the provider enumerates them.
			fCacheProvider.RemoveItems(_SelectedCacheIds, OpenMode.View);
		}

		public void PurgeCache()
		{
			fCacheProvider.RemoveAll(OpenMode.View);
		}

		public void OpenCacheFolder()
		{
			// The provider returns the folder path; OpenFolder is applied to that path.
			fCacheProvider.QueryCacheFolderPath(OpenMode.View).OpenFolder();
		}

		public void PinItems()
		{
			fCacheProvider.PinViewItems(_SelectedCacheIds);
		}

		public void UnpinItems()
		{
			fCacheProvider.UnpinViewItems(_SelectedCacheIds);
		}

		#endregion

		#region SelectionChangedCommand

		private void _SelectionChanged(ISpCacheItemData item)
		{
			if (item != null)
			{
				fSelectedItems.Replace(item);
			}
		}

		private void _SelectionChanged(object items)
		{
			// The cast throws InvalidCastException if the command parameter is not an IList.
			// Cast<> throws the same way when an element is not an ISpCacheItemData.
			IEnumerable<ISpCacheItemData> selected = ((IList)items).Cast<ISpCacheItemData>();
			fSelectedItems.ReplaceRange(selected);
		}

		#endregion

		#region private members

		private IEnumerable<ICacheId> _SelectedCacheIds
		{
			get { return fSelectedItems.Select(item => item.CacheId); }
		}

		#endregion

		private void _InitializeCommands()
		{
			SelectionChangedCommand = new DelegateCommand<object>(_SelectionChanged);
		}
	}
}
