/*
 * Registers the query layer's components in an Autofac container and then forces the long-lived
 * ones to be built. Wire must run on the ContainerBuilder before the container is built, and
 * Resolve runs on the finished container. Most depots and providers are single instances shared by
 * every consumer. The types registered without SingleInstance, such as ObjectPool, ObjectTree,
 * IdMap, the sequential and parallel providers, DocbaseProvider and Fetch, get a new instance on
 * each resolution. Paths are read from AppData once, at registration time.
 */
using Autofac;

using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.DS.Query.Cache;
using DalveRo.DS.Query.Depot;
using DalveRo.DS.Query.Docbase;
using DalveRo.DS.Query.Fetch;
using DalveRo.DS.Query.Providers;
using DalveRo.DS.Query.Repository;
using DalveRo.DS.Query.Schema;
using DalveRo.DS.Query.Search;

using DalveRo.Kit.Events;

namespace DalveRo.DS.Query
{
  public static class Bootstrap
  {
    public static void Wire(ContainerBuilder builder, AppData data)
    {
      string dqlPath = data.DqlPath;
      // The lambda captures the local path string, so every Dql receives the value read from
      // AppData here. The one shared instance serves both as Dql and as ICmsDataFactory.
      builder.Register(c => new Dql(c.Resolve<IPubSub>(), dqlPath))
             .SingleInstance()
             .As<Dql>()
             .As<ICmsDataFactory>();

      string d = data.DebugPath;
      builder.RegisterType<Debug>()
             .WithParameter("debugPath", d)
             .SingleInstance();

      string cmsPath = data.CmsPath;

      builder.Register(c => new DocbaseDepot(c.Resolve<IPubSub>(), cmsPath))
             .As<DocbaseDepot>()
             .SingleInstance();

      // Not a single instance: each resolution of IDocbaseData reads the Data property of the
      // shared DocbaseDepot again, so a consumer sees the value current when it is built.
      builder.Register(c => c.Resolve<DocbaseDepot>().Data)
             .As<IDocbaseData>();

      builder.RegisterType<DocbaseProvider>()
             .As<IDocbaseProvider>();

      builder.RegisterType<RepositoryProvider>()
             .SingleInstance()
             .As<IRepositoryProvider>();

      builder.RegisterType<SchemaDepot>()
             .WithParameter("cmsPath", cmsPath)
             .SingleInstance();

      builder.RegisterType<TypeDepot>()
             .WithParameter("cmsPath", cmsPath)
             .SingleInstance();

      builder.RegisterType<SchemaProvider>()
             .SingleInstance()
             .As<ISchemaProvider>();

      builder.RegisterType<CacheDepot>()
             .SingleInstance()
             .As<ICacheDepot>();

      builder.RegisterType<ObjectDepot>()
             .SingleInstance()
             .As<ObjectDepot>()
             .As<IObjectDepot>();
      builder.RegisterType<ObjectPool>();
      builder.RegisterType<ObjectTree>();

      string e = data.IdMapPath;
      builder.RegisterType<IdMap>()
             .WithParameter("idMapPath", e);

      builder.RegisterType<FolderSequentialProvider>();
      builder.RegisterType<FolderParallelProvider>();
      builder.RegisterType<FolderProvider>()
             .SingleInstance();

      builder.RegisterType<VdmSequentialProvider>();
      builder.RegisterType<VdmParallelProvider>();
      builder.RegisterType<VdmProvider>()
             .SingleInstance();

      builder.RegisterType<VdmTreeProvider>()
             .SingleInstance();

      builder.RegisterType<ObjectProvider>()
             .SingleInstance();

      builder.RegisterType<OperationProvider>()
             .SingleInstance();

      builder.RegisterType<Search.Search>()
             .SingleInstance()
             .As<ISearch>();

      builder.RegisterType<global::DalveRo.DS.Query.Fetch.Fetch>()
             .As<IFetch>();

      builder.RegisterType<Clipboard>()
             .SingleInstance()
             .As<IClipboard>();
    }

    /// <summary>
    /// Resolving each singleton here builds it at startup, in the listed order, instead of on first
    /// use. Dql is not listed, so it is built only when something first resolves it.
    /// </summary>
    public static void Resolve(IContainer container)
    {
      container.Resolve<Debug>();
      container.Resolve<DocbaseDepot>();
      container.Resolve<IRepositoryProvider>();
      container.Resolve<SchemaDepot>();
      container.Resolve<TypeDepot>();
      container.Resolve<ISchemaProvider>();
      container.Resolve<ICacheDepot>();
      container.Resolve<IObjectDepot>();
      container.Resolve<FolderProvider>();
      container.Resolve<VdmProvider>();
      container.Resolve<VdmTreeProvider>();
      container.Resolve<ObjectProvider>();
      container.Resolve<OperationProvider>();
      container.Resolve<ISearch>();
      container.Resolve<IClipboard>();
    }
  }
}
