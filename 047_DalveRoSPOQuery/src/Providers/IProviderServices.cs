/*
 * Bundles the pub-sub channel, logger, SharePoint service, factory and object depot, each declared
 * non-null.
 */
using JetBrains.Annotations;
using DalveRo.Kit.Events;
using DalveRo.Log;
using DalveRo.SPO.Query.Depot;
using DalveRo.SPO.SharePoint;

namespace DalveRo.SPO.Query.Providers
{
interface IProviderServices
{
	[NotNull]
	IPubSub PubSub
	{
		get;
	}

	[NotNull]
	IXLogger2 Logger
	{
		get;
	}

	[NotNull]
	IService SpService
	{
		get;
	}

	[NotNull]
	IFactory Factory
	{
		get;
	}

	[NotNull]
	IObjectDepot Depot
	{
		get;
	}
}
}
