/*
 * Runs searches in response to ExecuteSearch messages by creating a new QueryExecutor for each
 * request. Every executor is kept in fExecutors until it calls back through _Detach. Executors
 * still held when the provider is disposed are disposed with it.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Autofac;
using Autofac.Extras.AggregateService;
using JetBrains.Annotations;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Search.Query;
using Newtonsoft.Json;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Log;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Search;
using DalveRo.SPO.Domain.Settings;
using DalveRo.SPO.Query.Messages;
using DalveRo.SPO.SharePoint;

#endregion

namespace DalveRo.SPO.Query.Providers
{
	internal sealed class SearchProvider : ProviderBase
	{
		private IProviderServices fServices;
		private ISettings fSettings;
		private List<QueryExecutor> fExecutors = new List<QueryExecutor>();

		public SearchProvider(IProviderServices services, [NotNull] ISettings settings) : base(services)
		{
			var _services = services;
			var _settings = settings;

			fServices = _services;
			fSettings = _settings;

			_Subscribe();
		}

		protected override void Dispose(bool disposing)
		{
			// Running executors are disposed before the base provider.
			fExecutors?.ForEach(executor => { executor?.Dispose(); });

			base.Dispose(disposing);
		}

		private void _Subscribe()
		{
			PubSub
				.Subscribe<ExecuteSearch>(_Handle)
				;
		}

		private void _Handle([NotNull] ExecuteSearch e)
		{
			// _Detach is handed over so the executor can remove itself. It is added to the list
			// before Run, so a detach during Run finds it there.
			var executor = new QueryExecutor(fServices, Depot, fSettings, _Detach);

			fExecutors.Add(executor);

			executor.Run(e);
		}

		private void _Detach(QueryExecutor executor)
		{
            fExecutors?.Remove(executor);
		}
	}
}
