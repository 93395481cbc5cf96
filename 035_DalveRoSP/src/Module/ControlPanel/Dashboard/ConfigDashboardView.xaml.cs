/*
 * Code-behind of the configuration dashboard window. Unity injects five named child views through
 * property setters, and the base class's control initialization places each one as the Content of
 * its host. Overrides supply the view name and the element names to preload. They also add work to
 * the base load and shutdown steps. On load, the view subscribes to hide and show requests from
 * its data context if that context implements IDisplayable, and maps them to IsEnabled. On
 * shutdown it removes those handlers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Microsoft.Practices.Unity;
using DalveRo.Library.Extension;
using DalveRo.Library.Feature;
using DalveRo.Wpf.Library.Widget.Adorner;
using DalveRo.SP.Display;
using DalveRo.SP.View;
using System.Windows.Controls;

namespace DalveRo.SP.Module.ControlPanel.Dashboard
{
	/// <summary>
	/// Interaction logic for ConfigDashboardView.xaml
	/// </summary>
	internal partial class ConfigDashboardView
	{
		public ConfigDashboardView()
		{
			InitializeComponent();
		}

		#region dependencies

		/// <summary>
		/// Resolved by Unity under the given registration name. The getters are private, so only
		/// this view reads the injected objects.
		/// </summary>
		[Dependency("SelectorView")]
		public object SelectorView { private get; set; }
		[Dependency("TemplateView")]
		public object TemplateView { private get; set; }
		[Dependency("CacheView")]
		public object CacheView { private get; set; }
		[Dependency("SettingView")]
		public object SettingView { private get; set; }
		[Dependency("LogView")]
		public object LogView { private get; set; }

		#endregion

		protected override string _ViewNameCore
		{
			get { return "ConfigDashboardView"; }
		}

		/// <summary>
		/// A new hint element has to be named here to be included in the base class's preload list.
		/// </summary>
		protected override string[] _UxNamesToPreloadCore
		{
			get
			{
				return new[]{
				"uxAddCategoryHint",
				"uxNewCategoryNameHint",
				"uxAddTemplateHint",
				"uxSaveTemplateHint",
				"uxGoHomeHint",
				"uxCloseHint",
				"uxSelectTemplate",
				"uxCancelSelectTemplate",
				"uxConfigTemplateHint",
				"uxResetHint",
				"uxEditCacheHint",
				"uxViewCacheHint",
				"uxMetaCacheHint",
				"uxSaveCacheHint",
				"uxPurgeCacheHint",
				"uxSearchHint",
				"uxSearchTextHint",
				"uxWebUrlsHeaderText",
				"uxWebUrlHint",
				"uxAddWebUrlText",
				"uxOpenLogHint",
				"uxOpenLogContainerHint",
				"uxDeleteAllLogsHint",
				"uxOpenSettingHint",
				"uxRefreshSettingHint",
				"uxOpenSettingContainerHint"
			};
			}
		}

		/// <summary>
		/// If the base calls this before injection has happened, the hosts receive null content.
		/// </summary>
		protected override void _InitializeControlsCore()
		{
			uxSelector.Content = SelectorView;
			uxTemplate.Content = TemplateView;
			uxCache.Content = CacheView;
			uxSetting.Content = SettingView;
			uxLog.Content = LogView;
		}

		protected override void _NotifyWindowLoadedCore()
		{
			// The base step runs first, then this view's own subscriptions.
			base._NotifyWindowLoadedCore();
			_NotifyWindowLoadedSelf();
		}

		protected override void _ShutDownCore()
		{
			base._ShutDownCore();
			_ShutDownSelf();
		}

		#region Private methods

		private void _NotifyWindowLoadedSelf()
		{
			// DataContext is read again at shutdown. The -= calls only match if it is the same
			// object that was seen here.
			var displayable = DataContext as IDisplayable;
			if (displayable != null)
			{
				displayable.HideRequested += _OnHideRequested;
				displayable.ShowRequested += _OnShowRequested;
			}
		}

		private void _ShutDownSelf()
		{
			var displayable = DataContext as IDisplayable;
			if (displayable != null)
			{
				displayable.HideRequested -= _OnHideRequested;
				displayable.ShowRequested -= _OnShowRequested;
			}
		}

		private void _OnHideRequested(object sender, EventArgs e)
		{
			// A hide request disables input; the window itself stays visible.
			IsEnabled = false;
		}

		private void _OnShowRequested(object sender, EventArgs e)
		{
			IsEnabled = true;
		}

		#endregion
	}
}
