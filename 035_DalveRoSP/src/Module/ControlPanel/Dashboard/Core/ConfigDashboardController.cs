/*
 * Subscribes on the pub/sub bus from construction onward. It answers every
 * ShowConfigManagerRequestedEvent by building a dashboard view bound to its view model and showing
 * it modally, with ViewUtils.DisposeWindow passed to ShowDialog.
 */
using DalveRo.SP.Common.Base;
using DalveRo.SP.Common.Event;
using DalveRo.SP.Common.Service;
using DalveRo.SP.View;
using DalveRo.Wpf.Library.Service;

namespace DalveRo.SP.Module.ControlPanel.Dashboard.Core
{
	internal sealed class ConfigDashboardController : ModuleControllerBase, IConfigDashboardController
	{
		public ConfigDashboardController(IXspServiceProvider xspProvider, IPrismServiceProvider prismProvider)
			: base(xspProvider, prismProvider)
		{
			_SubscribeEvents();
		}

		#region Event Handling

		private void _OnShowConfigManagerRequested(ShowConfigManagerRequestedEvent evt)
		{
			_ShowConfigManagerView(evt);
		}

		#endregion

		#region private methods

		private void _SubscribeEvents()
		{
			_PubSub.Subscribe<ShowConfigManagerRequestedEvent>(_OnShowConfigManagerRequested);
		}

		private void _ShowConfigManagerView(ShowConfigManagerRequestedEvent evt)
		{
			// Each request builds a new view and view-model pair, so nothing carries over between
			// openings.
			ConfigDashboardView view = _ViewService.CreateView<ConfigDashboardView, IConfigDashboardViewModel>();
			_ViewService.ShowDialog(view, ViewUtils.DisposeWindow);
		}

		#endregion

	}
}
