/*
 * Maintains a list of web URLs held by the cache provider. The list is read fresh from the
 * provider and sorted on every get. Picking an entry copies it into the new-URL text. Changing
 * that text re-evaluates Add, which is disabled while the text is already cached. After an add or
 * delete, all properties are re-raised so bindings re-read the list, and the Add state is
 * refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Data;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.ControlPanel.Cache.MetaCache.Core
{
	internal class MetaCacheViewModel : ViewModelBase, IMetaCacheViewModel
	{
		private readonly ISpCacheProvider fCacheProvider;

		private string fSelectedWebUrl;
		private string fNewWebUrl;

		#region Constructors

		public MetaCacheViewModel(IXspServiceProvider xspProvider
			, IPrismServiceProvider prismProvider
			, ISpCacheProvider cacheProvider)
			: base(xspProvider
			, prismProvider)
		{
			fCacheProvider = cacheProvider;
			_InitializeCommands();
		}

		#endregion

		#region MetaCacheViewModel

		#region Property

		/// <summary>
		/// There is no backing field, so only a property-changed notification makes the view query
		/// the provider again.
		/// </summary>
		public IEnumerable<string> Items
		{
			// Sorted alphabetically, so with "a", "b", "c" cached
			// all three are listed in that order.
			get { return fCacheProvider.WebUrls.OrderBy(x => x); }
		}

		public string SelectedWebUrl
		{
			get { return fSelectedWebUrl; }
			set
			{
				if (SetValue(ref fSelectedWebUrl, value, () => SelectedWebUrl))
				{
					// Copying the selection into the text means Add turns disabled as soon as an
					// existing entry is picked, because HasWebUrl is then true for that text.
					NewWebUrl = value;
				}
			}
		}

		public string NewWebUrl
		{
			get { return fNewWebUrl; }
			set
			{
				if (SetValue(ref fNewWebUrl, value, () => NewWebUrl))
				{
					_UpdateCommandStates();
				}
			}
		}

		#endregion

		#region Command

		public ICommand DeleteCommand { get; private set; }

		public ICommand AddCommand { get; private set; }

		#endregion

		#endregion

		#region Private method
		#region Delete

		private void _DeleteWebUrl()
		{
			// DeleteCommand has no can-execute check, so SelectedWebUrl is handed over as it is,
			// including null when nothing is selected.
			fCacheProvider.DeleteWebUrl(SelectedWebUrl);
			_UpdateViews();
		}

		#endregion

		#region Add

		private void _AddWebUrl()
		{
			fCacheProvider.AddWebUrl(NewWebUrl);
			// Setting SelectedWebUrl copies its value into NewWebUrl, so the text must be cleared
			// after it. Example: add "x", the list selects "x", and the box ends empty.
			SelectedWebUrl = NewWebUrl;
			NewWebUrl = string.Empty;
			_UpdateViews();
		}

		private bool _CanAddWebUrl()
		{
			// Empty text is also sent to HasWebUrl; whether Add is enabled for it depends on the
			// provider.
			return fCacheProvider.HasWebUrl(NewWebUrl) == false;
		}

		#endregion

		#region Initialzier

		private void _InitializeCommands()
		{
			DeleteCommand = new DelegateCommand(_DeleteWebUrl);
			AddCommand = new DelegateCommand(_AddWebUrl, _CanAddWebUrl);
		}

		private void _UpdateViews()
		{
			// Re-raising every property is what refreshes Items after the provider has changed.
			RaiseAllPropertiesChanged();
			_UpdateCommandStates();
		}

		private void _UpdateCommandStates()
		{
			_UpdateCommandStates(
				AddCommand
			);
		}

		#endregion
		#endregion
	}
}
