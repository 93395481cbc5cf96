/*
 * Registers the SharePoint data layer's services in a Unity container, and most of them get one
 * shared instance per container. Register resolves IXLogger and ISpCacheConfig while it runs, so
 * it can pass them to the CacheFileManager constructor. Both must therefore already be registered
 * before Register is called. The cache data and meta storages and SpSite are registered without a
 * lifetime manager, so every resolve builds a new object.
 */
using Microsoft.Practices.Unity;
using DalveRo.SP.Common.Service;
using DalveRo.SP.Common.Profile;

using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Cache;
using DalveRo.SP.Data.Cache.Core;
using DalveRo.SP.Data.Core;
using DalveRo.SP.Data.Internal;
using DalveRo.SP.Data.Model;
using DalveRo.SP.Data.Profile;
using DalveRo.Library.Log;

namespace DalveRo.SP.Data
{
    using DalveRo.Library.Extension;

    public static class Bootstrapper
    {

        #region -- Public Members -------------------------------------------
        public static void Register(IUnityContainer container, object env)
        {

            container.RegisterSingleton<IImageKeyService, ImageKeyService>();
            container.RegisterSingleton<ISpSiteService, SpSiteService>();

            // local
            container.RegisterSingleton<ISpUserProfileProvider, SpUserProfileProvider>();
            container.RegisterSingleton<ISpProfileFactory, SpProfileFactory>();
            container.RegisterSingleton<IFetchProfileManager, SpFetchProfileManager>();
            container.RegisterSingleton<IMetaProfileManager, SpMetaProfileManager>();

            // sp factory
            container.RegisterSingleton<ISpFactory, SpFactory>();

            // rest proxy
            container.RegisterType<SpDataProvider>(new ContainerControlledLifetimeManager());
            // This mapping has no lifetime manager of its own, so Unity resolves it through the
            // SpDataProvider registration above, and ISpDataProvider and ISpRemotingService share
            // that one instance.
            container.RegisterType<ISpDataProvider, SpDataProvider>();
            container.RegisterType<ISpRemotingService, SpDataProvider>();
            
            // local
            container.RegisterSingleton<ISpUserManager, SpUserManager>();

            container.RegisterSingleton<ISpProxy, SpProxy>();

            // sp cache
            container.RegisterSingleton<ICacheFileManager, CacheFileManager>(
                new InjectionConstructor(
                    container.Resolve<IXLogger>(),
                    container.Resolve<ISpCacheConfig>()
                )
            );

            // Each resolve yields a fresh CacheDataManager with empty edit, view and meta
            // storages.
            container.RegisterType<ICacheDataManager, CacheDataManager>();
            container.RegisterType<ICacheMetaStorage, CacheMetaStorage>();

            // A singleton is enough here because CacheConverter holds only its logger between
            // calls.
            container.RegisterSingleton<ICacheConverter, CacheConverter>();
            container.RegisterSingleton<ISpCacheProvider, SpCacheProvider>();

            container.RegisterSingleton<ISpNodeService, SpNodeService>();
            container.RegisterSingleton<ISpConnectorService, SpConnectorService>();

            // Don't mess up with Singleton!
            container.RegisterType<SpSite>();

        }
        #endregion

    }
}
