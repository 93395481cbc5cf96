/*
 * Registers the shared services and then every feature's saga, view factory, view models and views
 * into the one Autofac builder that App._Wire passes in. The shared part comes first: a shell
 * service, aggregate service interfaces, the event aggregator, a pub-sub publisher, a view service
 * bound to the owner window, the router, and the progress and error pages. Each feature block
 * after it follows one pattern: a saga, that namespace's ViewFactory, a main view model with its
 * view, and then page models, each paired with a page registered as IView of that model. Resolving
 * IView<SomeModel> therefore returns the matching view, so the generic registration, not the
 * names, links models and views.
 */
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.Kit.Events;
using DalveRo.Kit.Wpf.Service;
using DalveRo.Kit.Wpf.Mvvm;
using DalveRo.Kit.Wpf.Commands;
using DalveRo.Log;
using DalveRo.DS.Common;
using DalveRo.DS.Connect;
using DalveRo.DS.Export;
using DalveRo.DS.Checkout;
using DalveRo.DS.CancelCheckout;
using DalveRo.DS.Checkin;
using DalveRo.DS.Select;
using DalveRo.DS.Fetch;
using DalveRo.DS.Create;
using DalveRo.DS.Query;
using DalveRo.DS.Property;
using DalveRo.DS.MyFiles;
using DalveRo.DS.Import;
using DalveRo.DS.Delete;
using DalveRo.DS.Explore;
using DalveRo.DS.Organize;
using DalveRo.DS.Pages;

namespace DalveRo.DS {
    /// <summary>
    /// Internal and static, so only code in this assembly, such as App._Wire, can call Wire.
    /// </summary>
    internal static class Bootstrap {
        /// <summary>
        /// Registrations with no lifetime call use Autofac's default of one new instance per
        /// resolve, so each saga, model and view resolve builds a fresh object. The only
        /// SingleInstance registrations here are EventAggregator and ViewService.
        /// </summary>
        public static void Wire(ContainerBuilder builder, AppData data) {
            builder.RegisterType<ShellService>().As<IShellService>();
            // RegisterAggregateService generates an implementation of the interface whose
            // properties each resolve their service from the container, so IServices needs no
            // hand-written class.
            builder.RegisterAggregateService<IServices>();
            builder.RegisterAggregateService<ISagaServices>();
            // Two ISagaServices interfaces are in scope: the one visible through the using
            // directives, and the Checkin one, which is written out in full to tell them apart.
            builder.RegisterAggregateService<DalveRo.DS.Checkin.ISagaServices>();
            // A single shared instance means App.Connect and every resolved component publish and
            // listen on the same aggregator.
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            // One registration serves both interfaces but without SingleInstance, so separate
            // resolves of IPublisher and IPubSub give separate PubSub objects. App keeps the
            // IPubSub it resolves in _Resolve.
            builder.RegisterType<PubSub>().As<IPublisher>().As<IPubSub>();
            //
            var owner = data.OwnerHwnd;
            // A lambda builds ViewService because it needs the owner handle rather than container
            // services; with SingleInstance, every resolve gets that one object.
            builder.Register((c) => new ViewService(owner)).As<IViewService>().SingleInstance();
            //
            builder.RegisterType<Router>();
            //
            builder.RegisterType<ProgressPageModel>();
            // These progress and error pairs sit outside any feature block, so any feature can
            // resolve IView<ProgressPageModel> or IView<ErrorPageModel>.
            builder.RegisterType<ProgressPage>().As<IView<ProgressPageModel>>();
            builder.RegisterType<ErrorPageModel>();
            builder.RegisterType<ErrorPage>().As<IView<ErrorPageModel>>();
            //
            builder.RegisterType<ConnectSaga>();
            // Every feature namespace has its own class named ViewFactory and all those namespaces
            // are imported, so each ViewFactory is written with its full namespace.
            builder.RegisterType<DalveRo.DS.Connect.ViewFactory>();
            builder.RegisterType<ConnectViewModel>();
            // The view for ConnectViewModel is ConnectDocbaseView, whose name does not follow its
            // model's, so only the IView mapping links them.
            builder.RegisterType<ConnectDocbaseView>().As<IView<ConnectViewModel>>();
            builder.RegisterType<ConnectPageModel>();
            builder.RegisterType<ConnectPage>().As<IView<ConnectPageModel>>();
            builder.RegisterType<LoginPageModel>();
            builder.RegisterType<LoginPage>().As<IView<LoginPageModel>>();
            //
            builder.RegisterType<CreateSaga>();
            builder.RegisterType<DalveRo.DS.Create.ViewFactory>();
            builder.RegisterType<CreateViewModel>();
            builder.RegisterType<CreateView>().As<IView<CreateViewModel>>();
            builder.RegisterType<CreatePageModel>();
            builder.RegisterType<CreatePage>().As<IView<CreatePageModel>>();
            //
            builder.RegisterType<ImportSaga>();
            builder.RegisterType<DalveRo.DS.Import.ViewFactory>();
            builder.RegisterType<ImportViewModel>();
            builder.RegisterType<ImportView>().As<IView<ImportViewModel>>();
            builder.RegisterType<ImportPageModel>();
            builder.RegisterType<ImportPage>().As<IView<ImportPageModel>>();
            //
            builder.RegisterType<DeleteSaga>();
            builder.RegisterType<DalveRo.DS.Delete.ViewFactory>();
            builder.RegisterType<DeleteViewModel>();
            builder.RegisterType<DeleteView>().As<IView<DeleteViewModel>>();
            builder.RegisterType<DeletePageModel>();
            builder.RegisterType<DeletePage>().As<IView<DeletePageModel>>();
            //
            builder.RegisterType<CheckoutSaga>();
            builder.RegisterType<DalveRo.DS.Checkout.ViewFactory>();
            builder.RegisterType<CheckoutViewModel>();
            builder.RegisterType<CheckoutView>().As<IView<CheckoutViewModel>>();
            // Checkout and CancelCheckout both define OneDocPageModel and OneDocPage, so both are
            // fully qualified. IView of the Checkout model resolves only the Checkout page.
            builder.RegisterType<DalveRo.DS.Checkout.OneDocPageModel>();
            builder.RegisterType<DalveRo.DS.Checkout.OneDocPage>().As<IView<DalveRo.DS.Checkout.OneDocPageModel>>();
            builder.RegisterType<MultiDocsPageModel>();
            builder.RegisterType<MultiDocsPage>().As<IView<MultiDocsPageModel>>();
            //
            builder.RegisterType<CheckinSaga>();
            builder.RegisterType<DalveRo.DS.Checkin.ViewFactory>();
            builder.RegisterType<CheckinViewModel>();
            builder.RegisterType<CheckinView>().As<IView<CheckinViewModel>>();
            builder.RegisterType<CheckinPageModel>();
            builder.RegisterType<CheckinPage>().As<IView<CheckinPageModel>>();
            //
            builder.RegisterType<CancelCheckoutSaga>();
            builder.RegisterType<DalveRo.DS.CancelCheckout.ViewFactory>();
            // The main pair for CancelCheckout is RevertViewModel and RevertView; its extra pages
            // are a one-document page and a warning page.
            builder.RegisterType<RevertViewModel>();
            builder.RegisterType<RevertView>().As<IView<RevertViewModel>>();
            builder.RegisterType<DalveRo.DS.CancelCheckout.OneDocPageModel>();
            builder.RegisterType<DalveRo.DS.CancelCheckout.OneDocPage>().As<IView<DalveRo.DS.CancelCheckout.OneDocPageModel>>();
            builder.RegisterType<WarningPageModel>();
            builder.RegisterType<WarningPage>().As<IView<WarningPageModel>>();
            //            
            builder.RegisterType<SelectSaga>();
            builder.RegisterType<DalveRo.DS.Select.ViewFactory>();
            builder.RegisterType<SelectViewModel>();
            builder.RegisterType<SelectView>().As<IView<SelectViewModel>>();
            // Select and Explore both define BrowserPage, TreePage and SearchPage with their
            // models, so those types are fully qualified here and in the Explore block.
            builder.RegisterType<DalveRo.DS.Select.BrowserPageModel>();
            builder.RegisterType<DalveRo.DS.Select.BrowserPage>().As<IView<DalveRo.DS.Select.BrowserPageModel>>();
            builder.RegisterType<DalveRo.DS.Select.TreePageModel>();
            builder.RegisterType<DalveRo.DS.Select.TreePage>().As<IView<DalveRo.DS.Select.TreePageModel>>();
            builder.RegisterType<ListPageModel>();
            builder.RegisterType<ListPage>().As<IView<ListPageModel>>();
            // These menu, tree and list types have no IView mapping, so they are resolved only by
            // their concrete type.
            builder.RegisterType<ObjectMenu>();
            builder.RegisterType<ObjectTree>();
            builder.RegisterType<ObjectTreeMenu>();
            builder.RegisterType<ObjectList>();
            builder.RegisterType<ObjectListMenu>();
            builder.RegisterType<DalveRo.DS.Select.SearchPageModel>();
            builder.RegisterType<DalveRo.DS.Select.SearchPage>().As<IView<DalveRo.DS.Select.SearchPageModel>>();
            builder.RegisterType<ResultsPageModel>();
            builder.RegisterType<ResultsPage>().As<IView<ResultsPageModel>>();
            //
            builder.RegisterType<FetchSaga>();
            builder.RegisterType<DalveRo.DS.Fetch.ViewFactory>();
            builder.RegisterType<FetchViewModel>();
            builder.RegisterType<FetchView>().As<IView<FetchViewModel>>();
            //
            builder.RegisterType<PropertySaga>();
            builder.RegisterType<DalveRo.DS.Property.ViewFactory>();
            builder.RegisterType<PropertyViewModel>();
            builder.RegisterType<PropertyView>().As<IView<PropertyViewModel>>();
            builder.RegisterType<PropertyPageModel>();
            builder.RegisterType<PropertyPage>().As<IView<PropertyPageModel>>();
            //
            builder.RegisterType<MyFilesSaga>();
            builder.RegisterType<DalveRo.DS.MyFiles.ViewFactory>();
            builder.RegisterType<MyFilesViewModel>();
            builder.RegisterType<MyFilesView>().As<IView<MyFilesViewModel>>();
            builder.RegisterType<MyFilesPageModel>();
            builder.RegisterType<MyFilesPage>().As<IView<MyFilesPageModel>>();
            //
            builder.RegisterType<OrganizeSaga>();
            builder.RegisterType<DalveRo.DS.Organize.ViewFactory>();
            builder.RegisterType<OrganizeViewModel>();
            builder.RegisterType<OrganizeView>().As<IView<OrganizeViewModel>>();
            builder.RegisterType<ClipboardPageModel>();
            builder.RegisterType<ClipboardPage>().As<IView<ClipboardPageModel>>();
            builder.RegisterType<CopyPageModel>();
            builder.RegisterType<CopyPage>().As<IView<CopyPageModel>>();
            //
            builder.RegisterType<ExploreSaga>();
            builder.RegisterType<DalveRo.DS.Explore.ViewFactory>();
            builder.RegisterType<ExploreViewModel>();
            builder.RegisterType<ExploreView>().As<IView<ExploreViewModel>>();
            builder.RegisterType<DalveRo.DS.Explore.SearchPageModel>();
            builder.RegisterType<DalveRo.DS.Explore.SearchPage>().As<IView<DalveRo.DS.Explore.SearchPageModel>>();
            builder.RegisterType<DalveRo.DS.Explore.BrowserPageModel>();
            builder.RegisterType<DalveRo.DS.Explore.BrowserPage>().As<IView<DalveRo.DS.Explore.BrowserPageModel>>();
            builder.RegisterType<DalveRo.DS.Explore.TreePageModel>();
            builder.RegisterType<DalveRo.DS.Explore.TreePage>().As<IView<DalveRo.DS.Explore.TreePageModel>>();
            //
            builder.RegisterType<ExportSaga>();
            builder.RegisterType<DalveRo.DS.Export.ViewFactory>();
            builder.RegisterType<ExportViewModel>();
            builder.RegisterType<ExportView>().As<IView<ExportViewModel>>();
        }
    }
}
