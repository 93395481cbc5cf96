/*
 * Registers the operation layer with an Autofac container builder. First it registers
 * IOperationServices as an aggregate service, then it binds each operation class to its interface
 * through one fluent InstallType chain.
 */
using Autofac;
using Autofac.Extras.AggregateService;
using DalveRo.SPO.App;
using DalveRo.SPO.App.Checkin;
using DalveRo.SPO.App.Create;
using DalveRo.SPO.App.Delete;
using DalveRo.SPO.App.Export;
using DalveRo.SPO.App.Import;
using DalveRo.SPO.App.Metadata;
using DalveRo.SPO.App.Organize;
using DalveRo.SPO.App.Publish;
using DalveRo.SPO.App.RecycleBin;
using DalveRo.SPO.App.Rename;
using DalveRo.SPO.App.Retract;
using DalveRo.SPO.App.Revert;
using DalveRo.SPO.App.Upload;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain;

namespace DalveRo.SPO.Command {
	public static class Bootstrap {
		public static void Wire(ContainerBuilder builder, EnvData env) {
			// Autofac's aggregate service lets OperationBase take a single IOperationServices
			// argument. The container resolves its PubSub, Logger, L10N, SpService and Factory
			// members.
			builder.RegisterAggregateService<IOperationServices>();
			builder
				.InstallType<Import, IImport>()
				.InstallType<Checkin, ICheckin>()
				.InstallType<Revert, IRevert>()
				.InstallType<Publish, IPublish>()
				.InstallType<Retract, IRetract>()
				.InstallType<Rename, IRename>()
				.InstallType<Delete, IDelete>()
				.InstallType<Copy, ICopy>()
				.InstallType<Move, IMove>()
				.InstallType<RecycleBin, IRecycleBin>()
				.InstallType<Metadata, IMetadata>()
				.InstallType<Create, ICreate>()
				.InstallType<Export, IExport>()
				.InstallType<Upload, IUpload>()
				;
		}
		public static void Resolve(ILifetimeScope scope) {
		}
	}
}
