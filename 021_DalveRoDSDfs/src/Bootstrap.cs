/*
 * Registers a single shared Factory, built from the resolved pub-sub service, the logger and the
 * app's DqlPath, plus a DfsHelper per resolution. Resolve builds the factory at startup.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using DalveRo.DS.Common;
using DalveRo.Kit.Events;

namespace DalveRo.DS.Dfs
{
	[ExcludeFromCodeCoverage]
	public static class Bootstrap
	{
		public static void Wire(ContainerBuilder builder, AppData data)
		{
			var dqlPath = data.DqlPath;
			builder.Register(c => new Factory(c.Resolve<IPubSub>(), c.Resolve<DalveRo.Log.IXLogger>(), dqlPath)).As<IFactory>().SingleInstance();
			builder.RegisterType<DfsHelper>().As<IDfsHelper>();
		}

		public static void Resolve(IContainer container)
		{
			container.Resolve<IFactory>();
		}
	}
}
