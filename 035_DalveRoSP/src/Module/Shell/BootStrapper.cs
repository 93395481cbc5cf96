/*
 * Maps the shell module's interfaces to concrete types in a Unity container, so that they are
 * built by resolving them rather than by direct construction. The shell controller is registered
 * as a singleton, so there is one instance per container. Every other mapping yields a new
 * instance on each resolve. Views are registered as object under string names, and consumers ask
 * for them by those names, as ShellView does for its start and main hosts. Register must run
 * before anything from this module is resolved.
 */
using DalveRo.Library.Extension;
using DalveRo.SP.Module.Shell.Action;
using DalveRo.SP.Module.Shell.Anchor;
using DalveRo.SP.Module.Shell.Main;
using DalveRo.SP.Module.Shell.Navigation;
using DalveRo.SP.Module.Shell.Search;
using DalveRo.SP.Module.Shell.Session;
using DalveRo.SP.Module.Shell.Session.Core;
using DalveRo.SP.Module.Shell.Site;
using DalveRo.SP.Module.Shell.Staging;
using DalveRo.SP.Module.Shell.Staging.Core;
using DalveRo.SP.Module.Shell.Start;
using DalveRo.SP.Module.Shell.Core;
using Microsoft.Practices.Unity;
using DalveRo.SP.Module.Shell.Site.Core;
using DalveRo.SP.Module.Shell.Search.Core;

namespace DalveRo.SP.Module.Shell
{
    internal static class BootStrapper
    {
        /// <summary>
        /// Unity does not care about the order of these calls, but a later registration of the same
        /// type and name replaces an earlier one.
        /// </summary>
        public static void Register(IUnityContainer container)
        {
            container.RegisterSingleton<IShellController, ShellController>();

            container.RegisterType<ISiteCommandProvider, SiteCommandProvider>();
            container.RegisterType<ISearchResultCommandProvider, SearchResultCommandProvider>();

            container.RegisterType<IStartViewModel, StartViewModel>();
            // This name has to match the one in the [Dependency] attribute on ShellView.StartView;
            // otherwise the start view is not the one injected there.
            container.RegisterType<object, StartView>("ShellStartView");

            container.RegisterType<IAnchorHostViewModel, AnchorHostViewModel>();
            container.RegisterType<object, AnchorHostView>("ShellAnchorHostView");

            container.RegisterType<IActionViewModel, ActionViewModel>();

            container.RegisterType<ISessionSpaceController, SessionSpaceController>();

            container.RegisterType<IStagingController, StagingController>();

            container.RegisterType<ISiteController, SiteController>();

            container.RegisterType<ISearchHistoryController, SearchHistoryController>();

            container.RegisterType<INavigationViewModel, NavigationViewModel>();
            container.RegisterType<object, NavigationView>("ShellNavigationView");

            container.RegisterType<IMainViewModel, MainViewModel>();
            container.RegisterType<object, MainView>("ShellMainView");

            container.RegisterType<IShellViewModel, ShellViewModel>();
            // ShellView maps to itself, so resolving it through the container fills its
            // [Dependency] properties.
            container.RegisterType<ShellView>();
        }
    }
}
