/*
 * Fills a Unity container with the types the extension resolves, in four steps: shared primitives,
 * module projects, the shell object model, then application services and views. The order matters
 * because some steps resolve types during registration, so what they depend on must be registered
 * by an earlier step. Types registered with RegisterType get a new instance on each resolve, while
 * RegisterSingleton and the instance registration hand out one shared object.
 */
using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.SP.Application;
using DalveRo.SP.Common.Model;
using Microsoft.Practices.Unity;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Command;
using DalveRo.SP.Command.Core;
using DalveRo.SP.Search;
using DalveRo.SP.Search.Core;
using DalveRo.SP.Shared.Site;
using DalveRo.SP.Shared.Command;
using DalveRo.SP.Shared.Message;
using DalveRo.SP.Shared.Search;
using DalveRo.SP.Module.Shell;
using DalveRo.SP.Data;
using DalveRo.SP.Domain;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.SP.Author;
using DalveRo.SP.Profile;
using DalveRo.SP.Common.Command;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.UserData;
using DalveRo.SP.UserData.Core;
using DalveRo.SP.ViewModel;

namespace DalveRo.SP
{
    public static class BootStrapper
    {
        /// <summary>
        /// Unity Container registration
        /// </summary>
        /// <param name="container">a Unity Container to register</param>
        /// <param name="env">An environment where the extension is loaded</param>
        public static void Register(IUnityContainer container, object env)
        {
            // Runs first so the logger, bus, sequencer and configuration exist for the later
            // steps.
            _BootstrapPrimitives(container, env);
            _BootstrapModules(container, env);
            _BootstrapShell(container);
            _BootstrapApplication(container, env);
        }

        /// <summary>
        /// Bootstrap primitive types that are not belongs to any specific modules.
        /// </summary>
        private static void _BootstrapPrimitives(IUnityContainer container, object env)
        {
            container.RegisterType<IXLogger, XLogger>();
            // This registration is transient, so each resolve of IPubSub, including the one for
            // each AuthorConnector constructor, gets a new PubSub object.
            container.RegisterType<IPubSub, PubSub>();

            container.RegisterSingleton<ISequencer, Sequencer>();

            // The configuration is fetched from env through its spConfig member and registered as
            // that instance, so every resolve of ISpConfig returns this same object.
            var config = env.Invoke<ISpConfig>("spConfig");

            container.RegisterInstance(config, new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Bootstrap modules as separate DalveRo VS projects
        /// </summary>
        private static void _BootstrapModules(IUnityContainer container, object env)
        {
            Common.Bootstrapper.Register(container, env);
            Connector.Bootstrapper.Register(container);
            Domain.Bootstrapper.Register(container, env);
            Data.Bootstrapper.Register(container, env);
        }

        /// <summary>
        /// Bootstrap SP shell Object Model before running application
        /// </summary>
        private static void _BootstrapShell(IUnityContainer container)
        {
            Module.Shell.BootStrapper.Register(container);
        }

        /// <summary>
        /// Bootstrap application with Unity Container
        /// </summary>
        private static void _BootstrapApplication(IUnityContainer container, object env)
        {
            container.RegisterSingleton<IUserDataManager, UserDataManager>();

            // Resolving right after registering creates the singleton now, during bootstrap, so
            // its dependencies must already be registered by the earlier steps. The returned
            // object is dropped here, but the container keeps it.
            container.Resolve<IUserDataManager>();

            // Site related
            container.RegisterType<ISiteService, SiteService>();
            container.RegisterType<ISiteHandler, SiteHandler>();

            // Search related
            container.RegisterType<ISearchService, SearchService>();

            container.RegisterType<IAdhocSearchPlanManagerViewModel, AdhocSearchPlanManagerViewModel>();
            container.RegisterType<ISavedSearchPlanManagerViewModel, SavedSearchPlanManagerViewModel>();
            container.RegisterType<ISearchPlanManagerViewModel, SearchPlanManagerViewModel>();

            // This is a named registration, resolved by the name SearchPlanManagerView. The next
            // line is the unnamed registration for object, so a plain resolve of object yields
            // SearchPlanManagerHostView.
            container.RegisterType<object, SearchPlanManagerView>("SearchPlanManagerView");
            container.RegisterType<object, SearchPlanManagerHostView>();
            container.RegisterType<ISearchPlanManagerHostViewModel, SearchPlanManagerHostViewModel>();

            container.RegisterType<IInlineViewManager, InlineViewManager>();

            // CommandProvider related
            container.RegisterType<ICommandExtender, CommandExtender>();
            container.RegisterType<INodeCommandDispatcher, NodeCommandDispatcher>();

            container.RegisterType<IMessageProvider, MessageProvider>();

            // The factories are singletons, so the transient providers below that take a factory
            // all share one instance of it.
            container.RegisterSingleton<INavigationCommandFactory, NavigationCommandFactory>();
            container.RegisterSingleton<IContainerCommandFactory, ContainerCommandFactory>();
            container.RegisterSingleton<INodeCommandFactory, NodeCommandFactory>();

            container.RegisterType<ISearchCommandProvider, SearchCommandProvider>();
            container.RegisterType<INavigationCommandProvider, NavigationCommandProvider>();
            container.RegisterType<IContainerCommandProvider, ContainerCommandProvider>();
            container.RegisterType<INodeCommandProvider, NodeCommandProvider>();

            // The constructor arguments are resolved once, here, and reused: the singleton gets
            // this logger, this PubSub instance and an ISpDataConfig that must already be
            // registered by an earlier step.
            container.RegisterSingleton<IDisplayProfileManager, DisplayProfileManager>(new InjectionConstructor(
                container.Resolve<IXLogger>(),
                container.Resolve<IPubSub>(),
                container.Resolve<ISpDataConfig>()));

            // Transient, so each resolve builds a new connector that subscribes its handlers on a
            // newly resolved PubSub.
            container.RegisterType<IAuthorConnector, AuthorConnector>();
            container.RegisterType<IViewModelFactory, ViewModelFactory>();
            container.RegisterType<IViewModelProvider, ViewModelProvider>();

            container.RegisterSingleton<IXspApp, XspApp>();
        }
    }
}
