/*
 * Registers the query layer's services in an Autofac container, then creates the configured
 * singletons from the built scope with paths taken from EnvData. Wire must run on the builder
 * before the container is built, and Resolve runs on the resulting scope afterwards. Most services
 * are single instances, so a NamedParameter passed in Resolve takes effect only if that call is
 * the first resolution of the service. Resolve ends by loading view hint fields from XML into a
 * static on CmsObject.
 */
using DalveRo.SPO.SharePoint;

using Autofac;
using Autofac.Extras.AggregateService;
using Autofac.Core;

using DalveRo.SPO.App;
using DalveRo.SPO.App.Fetch;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Create;
using DalveRo.SPO.Domain.UserData;
using DalveRo.SPO.Query.Cache;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.Query.Providers;
using DalveRo.SPO.Query.Clipboard;
using DalveRo.SPO.Query.Scheme;
using DalveRo.SPO.Query.Search;
using DalveRo.SPO.Query.Template;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Fields;
using DalveRo.SPO.Domain.Scheme;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.Query
{
	public static class Bootstrap
	{
		public static void Wire
				(ContainerBuilder builder,
				 EnvData env)
		{
			// Autofac generates the IProviderServices implementation, and each of its members
			// resolves the matching service from the container.
			builder.RegisterAggregateService<IProviderServices>();

			builder.RegisterSingleton<Factory, IFactory, ICmsDataFactory>()
						 .InstallInstance<EnvPaths>(env.EnvPaths);

			builder.RegisterSingleton<DocCache, IDocCache, ICmsCache>()
						 .RegisterSingleton<ObjectDepot, IObjectDepot>()
			       .InstallType<WorkSet>()
			       .InstallType<ObjectPool>()
						 .InstallType<CamlBuilder>()
						 .InstallType<KQLBuilder>()
						 .RegisterSingleton<Clipboard.Clipboard, IClipboard>()
						 .RegisterSingleton<ContentProvider, IFetch>()
						 .RegisterSingleton<ActionProvider>()
						 .RegisterSingleton<OperationProvider>()
						 .RegisterSingleton<SchemeProvider>()
						 .RegisterSingleton<PropertiesProvider>()
						 .RegisterSingleton<SearchProvider>()
						 .InstallType<ContainerBatchFetcher>().InstallType<ContainerChunkFetcher>()
						 .RegisterSingleton<ContainerProvider>()
						 .RegisterSingleton<FileProvider>()
						 .RegisterSingleton<SessionProvider>()
						 .RegisterSingleton<TemplateDepot, ITemplateDepot>()
						 .RegisterSingleton<CreationScheme, ICreationScheme>()
						 .RegisterSingleton<UserData, IUserData>()
						 .RegisterSingleton<WebProvider>()
						 .RegisterSingleton<WorkSetProvider>()
						 .RegisterSingleton<QueryPlanDepot>()
						 .RegisterSingleton<QueryDataDepot, IQueryDataDepot>();

			// One shared SchemeDepot instance answers for both ISchemeDepot and IListSchemeDepot.
			builder.RegisterType<SchemeDepot>()
				.As<ISchemeDepot>().As<IListSchemeDepot>()
				.SingleInstance();
		}

		public static void Resolve
				(ILifetimeScope scope,
				 EnvData env)
		{
			// Resolving here with the named path makes this call the point where the singleton is
			// built from its data file, if nothing has resolved it earlier.
			scope.Resolve<IUserData>(new NamedParameter("dataPath", env.CmsUserDataPath));
			scope.Resolve<Scheme.ISchemeDepot>(new NamedParameter("paths", env.SchemePaths));
			scope.Resolve<IDocCache>(new NamedParameter("cacheDir", env.CmsCacheDir));
			scope.Resolve<ITemplateDepot>(new NamedParameter("paths", env.TemplatePaths));
			scope.Resolve<ICreationScheme>(new NamedParameter("path", env.CreationSchemePath));
			scope.Resolve<QueryPlanDepot>(new NamedParameter("plansDir", env.CmsQueryPlansDir));
			scope.Resolve<IQueryDataDepot>(new NamedParameter("fieldsPath", env.CmsQueryFieldsPath));
			// The remaining providers take no path parameter.
			scope.Provision<IObjectDepot>()
					 .Provision<SessionProvider>()
					 .Provision<WebProvider>()
					 .Provision<ContainerProvider>()
					 .Provision<FileProvider>()
					 .Provision<IFetch>()
					 .Provision<ActionProvider>()
					 .Provision<OperationProvider>()
					 .Provision<SearchProvider>();
			// WorkSetProvider needs two directories, matched to its constructor by the names
			// "datDir" and "worksetsDir".
			scope.Resolve<WorkSetProvider>(new NamedParameter("datDir", env.CmsDatDir),
				    								     new NamedParameter("worksetsDir", env.CmsWorkSetsDir));
			// SchemeProvider is given the same SchemePaths value as the scheme depot.
			scope.Resolve<SchemeProvider>(new NamedParameter("paths", env.SchemePaths));
			scope.Resolve<PropertiesProvider>(new NamedParameter("fieldsPath", env.CmsPropViewFieldsPath));
			// Reads the file at CmsViewHintFieldsPath as XML into a FieldDepot and stores it in a
			// static field shared by every CmsObject.
			CmsObject.ViewHintFields = env.CmsViewHintFieldsPath.XmlToObject<FieldDepot>();
		}
	}
}
