/*
 * Registers the domain layer's services in a Unity container. Every service is a singleton except
 * the search history node. UserInfoManager, TemplateDomain and SearchPlanManager get an explicit
 * InjectionConstructor. Its logger, pub-sub and data-config arguments are resolved from the
 * container at registration time, so those three must already be registered before Register runs.
 * The other services are left to Unity's automatic constructor selection.
 */
using Microsoft.Practices.Unity;
using DalveRo.Library.Extension;
using DalveRo.SP.Domain.Search;
using DalveRo.SP.Domain.Search.Core;
using DalveRo.SP.Domain.Search.Result;
using DalveRo.SP.Domain.Search.Result.Core;
using DalveRo.SP.Domain.Session;
using DalveRo.SP.Domain.Session.Core;
using DalveRo.SP.Domain.Session.User;
using DalveRo.SP.Domain.Site;
using DalveRo.SP.Domain.Site.Core;
using DalveRo.SP.Domain.Template;
using DalveRo.SP.Domain.Template.Core;

namespace DalveRo.SP.Domain {
    public static class Bootstrapper {

        #region Programming interface

        public static void Register(IUnityContainer container, object env) {
            // The constructor arguments are resolved once, here, and the same resolved instances
            // are handed to the singleton when it is first built.
            container.RegisterSingleton<IUserInfoManager, UserInfoManager>(new InjectionConstructor(container.Resolve<Library.Log.IXLogger>(), container.Resolve<Library.IPubSub>(), container.Resolve<DalveRo.SP.Common.Model.ISpDataConfig>()));
            container.RegisterSingleton<ISessionManager, SessionManager>();

            container.RegisterSingleton<ISiteManager, SiteManager>();
            container.RegisterSingleton<ISiteOperator, SiteOperator>();

            container.RegisterSingleton<ITemplateDomain, TemplateDomain>(new InjectionConstructor(container.Resolve<Library.Log.IXLogger>(), container.Resolve<Library.IPubSub>(), container.Resolve<DalveRo.SP.Common.Model.ISpDataConfig>()));

            container.RegisterSingleton<ISearchPlanManager, SearchPlanManager>(new InjectionConstructor(container.Resolve<Library.Log.IXLogger>(), container.Resolve<Library.IPubSub>(), container.Resolve<DalveRo.SP.Common.Model.ISpDataConfig>()));
            container.RegisterSingleton<ISearchHistoryManager, SearchHistoryManager>();

            container.RegisterSingleton<IDomainFacade, DomainFacade>();

            // Registered without a lifetime manager, so each Resolve of ISearchHistoryNode builds
            // a new SearchHistoryNode.
            container.RegisterType<ISearchHistoryNode, SearchHistoryNode>();
        }

        #endregion
    }
}
