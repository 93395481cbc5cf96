/*
 * Looks up a location's repositories and logs into a chosen repository in the background, then
 * reports each outcome as events on the main thread. Each public method starts a long task whose
 * worker turns its result, or any exception, into an OpResult. A continuation on the main thread
 * then either logs the error and publishes a failure event, or publishes the success events. A
 * successful login sets DfSession.User, then publishes RepositoryConnected and after it
 * CabinetsFetched.
 */
using System;
using System.Linq;
using DalveRo.Kit.Async;
using DalveRo.Kit.Events;
using DalveRo.DS.Common.Cms;
using Logger = DalveRo.Log;
using DalveRo.Kit.Extensions;
using DalveRo.DS.Dfs;
using DalveRo.DS.Common.Events;

namespace DalveRo.DS.Query.Docbase
{
	internal class DocbaseProvider : IDocbaseProvider
	{
		#region Constructor

		public DocbaseProvider(
			IPublisher pub,
			Logger.IXLogger logger,
			IFactory dfs,
			Dql dql
		)
		{
			fPub    = pub;
			fLogger = logger;
			fDfs    = dfs;
			fDql    = dql;
		}

		#endregion Constructor

		#region IDocbaseProvider implementation

		public void FetchDocbase(string location)
		{
			// Trimming happens on the caller's thread before the task captures the value, so the
			// lookup and the published Location use the same trimmed string.
			location = location.Trim();

			ParallelHelper.ContinueOnMainThread
			(
				ParallelHelper.StartLongTask   (() => _FetchDocbase(location)),
				result                       => _DocbaseFetched(result)
			);
		}

		private Kit.OpResult<DocbaseFetched> _FetchDocbase(string location)
		{
			try
			{
				var repos     = fDfs.RepositoryService(location).GetRepositoryList(null);
				// Only the names are sorted. The broker and host come from the first repository in
				// the order returned, so with repositories "B" then "A" the names read A, B but
				// the server details are B's.
				var repoNames = repos.OrderBy(r => r.Name).Select(r => r.Name).ToArray();
				var firstRepo = repos.FirstOrDefault();
				// With no repositories, or a first repository without servers, DocBroker and
				// HostName become empty strings instead of null.
				var firstServ = firstRepo?.Servers.FirstOrDefault();

				return new Kit.OpResult<DocbaseFetched>
				{
					Value = new DocbaseFetched
					{
						Location  = location,
						DocBroker = firstServ?.Docbroker  ?? string.Empty,
						HostName  = firstServ?.Hostname   ?? string.Empty,
						RepoNames = repoNames
					}
				};
			}
			catch(Exception e)
			{
				// Catching here lets a failure reach the continuation as data, so it becomes a
				// DocbaseUnavailable event rather than an exception escaping the task.
				return new Kit.OpResult<DocbaseFetched> { Exception = e };
			}
		}

		private void _DocbaseFetched(Kit.OpResult<DocbaseFetched> result)
		{
			if(result.HasError)
			{
				fLogger.Error(result.Exception);
				fPub.Publish(new DocbaseUnavailable { Message = result.Message });
			}
			else
			{
				fPub.Publish(result.Value);
			}
		}

		public void LoginRepository(dynamic data)
		{
			ParallelHelper.ContinueOnMainThread
			(
				ParallelHelper.StartLongTask<Kit.OpResult<dynamic>>(() => _LoginRepository(data)),
				result                       => _RepositoryConnected(result)
			);
		}

		private Kit.OpResult<dynamic> _LoginRepository(dynamic loginData)
		{
			try
			{
				var cabinetsQuery  = fDql.Configure(loginData.RepoName).CabinetsQuery;
				var querier        = fDql.QueryExecution;
				var queryService   = (fDfs.Configure(loginData) as IFactory).QueryService;
				// The user query below reuses this configured query service and querier.
				var cabinetResults = queryService.Execute(cabinetsQuery, querier, null);
				var cabinets       = cabinetResults.DataPackage.DataObjects as System.Collections.Generic.IEnumerable<Renrilio.Garredex.FS.DataModel.Core.DataObject>;
				var userResults    = queryService.Execute(fDql.UserQuery(loginData.UserName), querier, null);
				// Only the first data object of the user query is used to build the user.
				var platform       = userResults.DataPackage.DataObjects[0];

				return new Kit.OpResult<dynamic>
				{
					Value = (new
					{
						LoginData    = loginData,
						CabinetsData = cabinets.Select(obj => fDql.CreateCabinetData(obj)).ToArray(),
						User         = fDql.CreateUser(loginData.UserName, platform)
					}).ToDynamic()
				};
			}
			catch(Exception e)
			{
				return new Kit.OpResult<dynamic> { Exception = e };
			}
		}

		private void _RepositoryConnected(Kit.OpResult<dynamic> result)
		{
			if(result.HasError)
			{
				fLogger.Error(result.Exception);
				fPub.Publish(new RepositoryUnauthorized { Message = result.Message });
			}
			else
			{
				var data = result.Value.LoginData;
				var user = result.Value.User;
				// The user is stored before any event goes out, so RepositoryConnected subscribers
				// already see the signed-in user.
				DfSession.User = user;

				// The chained call publishes CabinetsFetched only after RepositoryConnected.
				fPub.Publish(new RepositoryConnected
				{
					Location    = data.Location,
					Docbroker   = data.Docbroker,
					HostName    = data.HostName,
					UserName    = data.UserName,
					Password    = data.Password,
					RepoName    = data.RepoName,
					Domain      = data.Domain,
					AutoLogin   = data.AutoLogin,
					RepoNames   = data.RepoNames,
					User        = user
				})
				.Publish(new CabinetsFetched { Data = result.Value.CabinetsData });
			}
		}

		#endregion IDocbaseProvider implementation

		#region Private affairs

		private IPublisher             fPub;
		private Logger.IXLogger        fLogger;
		private IFactory               fDfs;
		private Dql                    fDql;

		#endregion Private affairs
	}
}
