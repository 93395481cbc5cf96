/*
 * Registers the dashboard module's types in the container when Prism initializes the module. The
 * controller is registered as a singleton, so every resolve of IDashboardController shares one
 * instance and one set of event subscriptions. The dialog, tree, list, filter, site and dashboard
 * view models and views are registered without the singleton call.
 */
using DalveRo.SP.Common.Base;
using DalveRo.SP.Module.Dashboard.Site;
using DalveRo.SP.Module.Dashboard.Site.Filter;
using DalveRo.SP.Display.Search;
using DalveRo.SP.Module.Dashboard.Core;
using DalveRo.SP.Module.Dashboard.Site.Core;
using DalveRo.SP.Module.Dashboard.Site.Filter.Core;
using DalveRo.SP.Search;
using DalveRo.SP.Display;
using DalveRo.Wpf.Library.Base;

namespace DalveRo.SP.Module.Dashboard
{
    internal sealed class DashboardModule : ModuleBase
    {
        public override void Initialize()
        {
            // The bootstrapper resolves this interface after module initialization to create the
            // controller, so this registration must come before that step.
            RegisterSingleton<IDashboardController, DashboardController>();
            RegisterType<ICheckinViewModel, CheckinViewModel>();
            RegisterType<IPublishViewModel, PublishViewModel>();
            RegisterType<IConfirmationViewModel, ConfirmationViewModel>();
            RegisterType<IWorkInProgressViewModel, WorkInProgressViewModel>();
            RegisterType<IErrorInfoViewModel, ErrorInfoViewModel>();
            RegisterType<IAlertBoardViewModel, AlertBoardViewModel>();
            RegisterType<IExportInfoViewModel, ExportInfoViewModel>();
            RegisterType<IImportInfoViewModel, ImportInfoViewModel>();
            RegisterType<IMetaDataViewModel, MetaDataViewModel>();
            RegisterType<IQuickFindViewModel, QuickFindViewModel>();
            RegisterType<IRecycleViewModel, RecycleViewModel>();
            RegisterType<IRecycleBinViewModel, RecycleBinViewModel>();
            RegisterType<IContainerTreeViewModel, ContainerTreeViewModel>();
            RegisterType<IFilterViewModel, FilterViewModel>();
            RegisterType<INodeListViewModel, NodeListViewModel>();
            // The two views are registered under string names and are looked up by those names,
            // not by type alone.
            RegisterType<SiteView>("DashboardSiteView");
            RegisterType<ISiteViewModel, SiteViewModel>();
            RegisterType<SearchPlanManagerView>("DashboardSearchPlanManagerView");
            RegisterType<DashboardView>();
            RegisterType<IDashboardViewModel, DashboardViewModel>();
        }
    }
}
