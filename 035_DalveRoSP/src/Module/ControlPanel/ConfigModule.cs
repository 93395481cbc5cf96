/*
 * Wires the control panel's dashboard, views, selector, browser, template, cache, setting and log
 * parts into the container by mapping types when the module initializes. Initialize only records
 * mappings and resolves nothing itself. The views receive string names, while the dashboard view
 * and the interface mappings do not.
 */
using DalveRo.Wpf.Library.Base;
using DalveRo.SP.Module.ControlPanel.Dashboard;
using DalveRo.SP.Module.ControlPanel.Dashboard.Core;
using DalveRo.SP.Module.ControlPanel.Selector;
using DalveRo.SP.Module.ControlPanel.Selector.Core;
using DalveRo.SP.Module.ControlPanel.Template;
using DalveRo.SP.Module.ControlPanel.Template.Core;
using DalveRo.SP.Module.ControlPanel.Selector.Model;
using DalveRo.SP.Display.Browser;
using DalveRo.SP.Display.Browser.Core;
using DalveRo.SP.Module.ControlPanel.Cache.Core;
using DalveRo.SP.Module.ControlPanel.Cache;
using DalveRo.SP.Module.ControlPanel.Setting.Core;
using DalveRo.SP.Module.ControlPanel.Setting;
using DalveRo.SP.Module.ControlPanel.Log;
using DalveRo.SP.Module.ControlPanel.Log.Core;
using DalveRo.SP.Module.ControlPanel.Cache.InlineView;
using DalveRo.SP.Module.ControlPanel.Cache.InlineView.Core;
using DalveRo.SP.Module.ControlPanel.Cache.Command;
using DalveRo.SP.Module.ControlPanel.Cache.Command.Core;
using DalveRo.SP.Module.ControlPanel.Cache.EditCache;
using DalveRo.SP.Module.ControlPanel.Cache.EditCache.Core;
using DalveRo.SP.Module.ControlPanel.Cache.ViewCache;
using DalveRo.SP.Module.ControlPanel.Cache.ViewCache.Core;
using DalveRo.SP.Module.ControlPanel.Cache.MetaCache;
using DalveRo.SP.Module.ControlPanel.Cache.MetaCache.Core;


namespace DalveRo.SP.Module.ControlPanel
{
    internal sealed class ConfigModule : ModuleBase
    {
        #region Public
        public override void Initialize()
        {

            // Dashboard
            RegisterSingleton<IConfigDashboardController, ConfigDashboardController>();

            // View
            RegisterType<ConfigSelectorView>("SelectorView");
            RegisterType<ConfigTemplateView>("TemplateView");
            RegisterType<ConfigCacheView>("CacheView");
            RegisterType<ConfigSettingView>("SettingView");
            RegisterType<ConfigLogView>("LogView");
            // Registered without a name, unlike the five views above.
            RegisterType<ConfigDashboardView>();

            // Selector
            RegisterType<ISelectorCollection, SelectorCollection>();
            RegisterType<IConfigSelectorViewModel, ConfigSelectorViewModel>();

            // Browser
            RegisterType<IBrowserController, BrowserController>();
            RegisterType<IParentListViewModel, ParentListViewModel>();
            RegisterType<IChildListViewModel, ChildListViewModel>();
            RegisterType<IBrowserViewModel, BrowserViewModel>();


            // The template view model has no section heading; its view is registered above as
            // TemplateView.
            RegisterType<IConfigTemplateViewModel, ConfigTemplateViewModel>();

            // Cache
            RegisterType<IInlineViewManager, InlineViewManager>();
            RegisterType<IEditCacheCommandFactory, EditCacheCommandFactory>();
            RegisterType<IEditCacheViewModel, EditCacheViewModel>();
            RegisterType<IViewCacheCommandFactory, ViewCacheCommandFactory>();
            RegisterType<IViewCacheViewModel, ViewCacheViewModel>();
            RegisterType<IMetaCacheViewModel, MetaCacheViewModel>();
            RegisterType<IConfigCacheViewModel, ConfigCacheViewModel>();

            // Setting
            RegisterType<IConfigSettingViewModel, ConfigSettingViewModel>();

            // Log
            RegisterType<IConfigLogViewModel, ConfigLogViewModel>();
            RegisterType<IConfigDashboardViewModel, ConfigDashboardViewModel>();
        }
        #endregion
    }
} // namespace DalveRo.SP.Module.ControlPanel
