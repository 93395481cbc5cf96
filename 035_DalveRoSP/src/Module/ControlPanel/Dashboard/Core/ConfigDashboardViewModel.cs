/*
 * Coordinates the configuration dashboard. It holds the five section view models and registers
 * each in a list used for closing, searching and shutdown. Pub/sub events from sections set the
 * active view and ask the window to disable or enable itself via HideRequested and ShowRequested.
 * Other events open or close the inline alert board, or close the dashboard. The constructor
 * subscribes before it publishes the initial Selector request, so any resulting activation event
 * has a handler waiting. Closing asks every section first, and teardown runs only when none
 * refuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Display;
using DalveRo.SP.Module.ControlPanel.Base;
using DalveRo.SP.Module.ControlPanel.Cache;
using DalveRo.SP.Module.ControlPanel.Common;
using DalveRo.SP.Module.ControlPanel.Event;
using DalveRo.SP.Module.ControlPanel.Log;
using DalveRo.SP.Module.ControlPanel.Selector;
using DalveRo.SP.Module.ControlPanel.Setting;
using DalveRo.SP.Module.ControlPanel.Template;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.ControlPanel.Dashboard.Core
{
	internal sealed class ConfigDashboardViewModel : ViewModelBase, IConfigDashboardViewModel, IDisplayable
	{
		private IConfigViewModel fActiveView;
		private bool fInlineViewDisplayed;

		/// <summary>
		/// Filled in constructor order: Selector, Template, Cache, Setting, Log. _TriggerSearch
		/// takes the first match in this order.
		/// </summary>
		private readonly List<IConfigViewModel> fViewModels = new List<IConfigViewModel>();

		#region Contructors

		public ConfigDashboardViewModel(
			IXspServiceProvider xspProvider
			, IPrismServiceProvider prismProvider
			, IAlertBoardViewModel confirmation
			, IConfigSelectorViewModel selector
			, IConfigTemplateViewModel template
			, IConfigCacheViewModel cache
			, IConfigSettingViewModel setting
			, IConfigLogViewModel log)
			: base(xspProvider, prismProvider)
		{
			Confirmation = confirmation;
			Selector = _RegisterViewModel(selector);
			Template = _RegisterViewModel(template);
			Cache = _RegisterViewModel(cache);
			Setting = _RegisterViewModel(setting);
			Log = _RegisterViewModel(log);

			// Subscriptions must come before _InitializeViewModel, otherwise events published in
			// answer to the Selector request would arrive with no handler here.
			_SubscribeEvents();
			_InitializeCommands();
			_InitializeViewModel();
		}

		#endregion

		#region IConfigDashboardViewModel

		#region Properties

		public bool InlineViewDisplayed
		{
			get { return fInlineViewDisplayed; }
			set { SetValue(ref fInlineViewDisplayed, value, () => InlineViewDisplayed); }
		}

		public IAlertBoardViewModel Confirmation { get; private set; }

		#endregion

		#region Views

		public IConfigViewModel ActiveView
		{
			get { return fActiveView; }
			private set { SetValue(ref fActiveView, value, () => ActiveView); }
		}

		public IConfigViewModel Selector { get; private set; }

		public IConfigViewModel Template { get; private set; }

		public IConfigViewModel Cache { get; private set; }

		public IConfigViewModel Setting { get; private set; }

		public IConfigViewModel Log { get; private set; }

		#endregion

		#region Commands

		public ICommand TriggerSearchCommand { get; private set; }

		#endregion

		#endregion

		#region IDisplayable

		public event EventHandler HideRequested;
		public event EventHandler ShowRequested;

		#endregion

		#region ITargetedCloseAware Implementation

		public override bool StartClosing()
		{
			// Cast<ICloseAware> throws if a section does not implement ICloseAware. Any stops at
			// the first refusal. Example: if Template returns false, Cache, Setting and Log are
			// not asked, and nothing is unsubscribed or shut down.
			if (fViewModels.Cast<ICloseAware>().Any(c => null != c && false == c.StartClosing()))
			{
				return false;
			}

			// Bus subscriptions are dropped before the sections shut down, so events raised during
			// their shutdown do not reach these handlers.
			_PubSub.UnsubscribeAll();
			fViewModels.ForEach(vm => vm.ShutDown());
			return base.StartClosing();
		}

		#endregion

		#region Event Handling

		private void _OnConfigViewActivated(ConfigViewActivatedEvent evt)
		{
			ActiveView = evt.ActiveView;
		}

		private void _OnChangeViewDisplayRequested(ChangeViewDisplayRequestedEvent evt)
		{
			if (evt.HideRequested)
			{
				// The view maps this to IsEnabled false and ShowRequested to IsEnabled true.
				HideRequested.Raise();
			}
			else
			{
				ShowRequested.Raise();
			}
		}

		private void _OnConfirmationRequested(AlertBoardRequestedEvent evt)
		{
			if (evt.ExitAction == null)
			{
				// The default exit only hides the board. A caller-supplied ExitAction is kept as
				// it is, so the board stays shown until that action or an AlertBoardCancelledEvent
				// clears InlineViewDisplayed.
				evt.ExitAction = () => { InlineViewDisplayed = false; };
			}

			// The board is initialized from the event before it is displayed, so it never shows
			// stale content.
			Confirmation.Initialize(evt);
			InlineViewDisplayed = true;
		}

		private void _OnAlertBoardCancelled(AlertBoardCancelledEvent evt)
		{
			InlineViewDisplayed = false;
		}

		private void _OnCloseViewRequested(CloseViewRequestedEvent evt)
		{
			_NotifyClose();
		}

		#endregion
		#region methods

		private IConfigViewModel _RegisterViewModel(IConfigViewModel viewModel)
		{
			fViewModels.Add(viewModel);
			return viewModel;
		}

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<ConfigViewActivatedEvent>(_OnConfigViewActivated);
			_PubSub.Subscribe<ChangeViewDisplayRequestedEvent>(_OnChangeViewDisplayRequested);
			_PubSub.Subscribe<AlertBoardRequestedEvent>(_OnConfirmationRequested);
			_PubSub.Subscribe<AlertBoardCancelledEvent>(_OnAlertBoardCancelled);
			_PubSub.Subscribe<CloseViewRequestedEvent>(_OnCloseViewRequested);
		}

		private void _InitializeCommands()
		{
			TriggerSearchCommand = new DelegateCommand(_TriggerSearch);
		}

		private void _TriggerSearch()
		{
			// Returns null when no selected section implements ISearchable; the command then does
			// nothing.
			var searchable = fViewModels.Where(vm => vm.IsSelected && vm is ISearchable).Cast<ISearchable>().FirstOrDefault();
			if (null != searchable)
			{
				searchable.StartSearch();
			}
		}

		private void _InitializeViewModel()
		{
			// Publishes the starting mode; the sections react to this request.
			_PubSub.Publish(new ConfigViewRequestedEvent(ViewMode.Selector));
		}

		#endregion

	}
}
