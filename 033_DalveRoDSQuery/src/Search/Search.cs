/*
 * Runs fast, advanced and saved-query searches against the repository service on a long-running
 * background task. Each result is handed back on the main thread to _DoneSearch, which publishes
 * QueryExecuted or QueryFailed through the pub/sub hub, tagged with the trigger when one was
 * given. The same hub supplies FetchSearches, ExecuteAdvSearch and ExecuteSavedSearch commands,
 * subscribed in the constructor. The list of saved searches is loaded once into fSavedSearches and
 * replayed from there afterwards. Dispose purges the hub and drops every collaborator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DalveRo.DS.Common.Models;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Common.Events;
using DalveRo.DS.Common.Commands;
using DalveRo.DS.Dfs;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using DalveRo.Log;
using DalveRo.DS.Common.Packages;

namespace DalveRo.DS.Query.Search
{
    internal sealed class Search : ISearch
    {
        public Search(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql)
        {
            fPubSub = pubsub;
            fLogger = logger;
            fDfs = dfs;
            fDql = dql;

            // Subscribing here means command messages are handled as soon as the object exists,
            // before any public Execute call.
            _Subscribe();
        }

        public void Dispose()
        {
            // Nulling fPubSub after Purge makes a second Dispose skip the purge.
            if (fPubSub != null)
            {
                fPubSub.Purge();
                fPubSub = null;
            }

            fLogger = null;
            fDfs = null;
            fDql = null;
        }

        /// <summary>
        /// The token goes only to the main-thread continuation, not to StartLongTask. This overload
        /// reports with a null trigger through the single-argument _DoneSearch.
        /// </summary>
        public void Execute(string text, bool searchName, string where, CancellationToken token)
        {
            Func<OpResult<QueryResult>> startFn = () =>
            {
                return _StartFastSearch(text, searchName, where);
            };

            var task = ParallelHelper.StartLongTask(startFn);
            ParallelHelper.ContinueOnMainThread(task, _DoneSearch, token);
        }


        public void Execute(string text, string where, string objectType, IEnumerable<ConditionPackage> conditions, CancellationToken token)
        {
            Func<OpResult<QueryResult>> startFn = () =>
            {
                return _StartAdvSearch(text, where, objectType, conditions);
            };

            var task = ParallelHelper.StartLongTask(startFn);
            ParallelHelper.ContinueOnMainThread(task, _DoneSearch, token);
        }

        public void Execute(IDfSearch search, CancellationToken token)
        {
            Func<OpResult<QueryResult>> startFn = () =>
            {
                return _StartFetchSavedQuery(search.ObjectId);
            };

            var task = ParallelHelper.StartLongTask(startFn);
            ParallelHelper.ContinueOnMainThread(task, _DoneSearch, token);
        }


        /// <summary>
        /// The package fields are copied into locals so the background lambda captures the values.
        /// The Trigger is threaded through doneFn so the published QueryExecuted or QueryFailed can
        /// be matched to the command that started it.
        /// </summary>
        private void _Execute(AdvSearchPackage pkg, CancellationToken token)
        {
            string trigger    = pkg.Trigger;
            string text       = pkg.Text;
            string where      = pkg.Where;
            string objectType = pkg.ObjectType;

            var conditions = pkg.Conditions;

            Func<OpResult<QueryResult>> startFn = () =>
            {
                return _StartAdvSearch(text, where, objectType, conditions);
            };

            Action<OpResult<QueryResult>> doneFn = opResult =>
            {
                _DoneSearch(trigger, opResult);
            };

            var task = ParallelHelper.StartLongTask(startFn);
            ParallelHelper.ContinueOnMainThread(task, doneFn, token);
        }


        private void _Execute(SavedSearchPackage pkg, CancellationToken token)
        {
            string trigger    = pkg.Trigger;
            var    search     = pkg.SavedSearch;

            Func<OpResult<QueryResult>> startFn = () =>
            {
                return _StartFetchSavedQuery(search.ObjectId);
            };

            Action<OpResult<QueryResult>> doneFn = opResult =>
            {
                _DoneSearch(trigger, opResult);
            };

            var task = ParallelHelper.StartLongTask(startFn);
            ParallelHelper.ContinueOnMainThread(task, doneFn, token);
        }


        private OpResult<QueryResult> _StartFastSearch(string text, bool searchName, string where)
        {
            var data     = _PackInputData(text, where);
            var scopes   = fDfs.CreateRepositoryScopes(where);
            // searchName picks a match on object name instead of full text. The fast search always
            // targets the "dm_document" object type, while the advanced search uses the caller's
            // objectType.
            var exprSet  = searchName ? fDfs.CreateObjectNameExprSet(text) : fDfs.CreateFullTextExprSet(text);

            return _StartSearch(data, "dm_document", scopes, exprSet);
        }
        

        private OpResult<QueryResult> _StartAdvSearch(string text, string where, string objectType, IEnumerable<ConditionPackage> conditions)
        {
            var data     = _PackInputData(text, where);
            var scopes   = fDfs.CreateRepositoryScopes(where);
            var exprSet  = fDfs.CreateSearchExprSet(text, conditions);

            return _StartSearch(data, objectType, scopes, exprSet);
        }


        private OpResult<QueryResult> _StartSearch(object data, string objectType, IEnumerable<RepositoryScope> scopes, ExpressionSet exprSet)
        {
            var sQuery = fDfs.CreateStructuredQuery();
            
            // When scopes is null, no repository scope is added to the query.
            if (scopes != null)
                sQuery.Scopes.AddRange(scopes);

            sQuery.ObjectType      = objectType; 
            sQuery.RootExpressionSet = exprSet;

            var qExecution = fDql.QueryExecution;
            // The profile restricts the returned properties to fDfs.DocumentPropNames.
            // _RunSavedQuery builds the same options, so both paths yield the same property set.
            var options    = new OperationOptions
            {
                PropertyProfile = new PropertyProfile
                {
                    FilterMode        = PropertyFilterMode.IncludeTypes,
                    IncludeProperties = fDfs.DocumentPropNames
                }
            };

            var result = fDfs.SearchService.Execute(sQuery, qExecution, options);

            // Data carries the packed text, where and repository so subscribers can see what was
            // searched; saved-query results carry null here.
            return new OpResult<QueryResult> { Data = data, Value = result };
        }


        private OpResult<QueryResult> _StartFetchSavedQuery(string oid)
        {
            var srv       = fDfs.QueryStoreService;
            var objId     = fDfs.CreateId(oid);
            var execution = fDql.QueryExecution;

            var saveSearch = srv.LoadSavedQuery(objId, execution, null);

            // A query saved with its results, or one with no RichQuery, is not rerun and its
            // stored QueryResult is returned as is. If that stored result is null, _DoneSearch
            // publishes an empty QueryExecuted.
            if (saveSearch.SavedWithResults || saveSearch.RichQuery == null)
                return new OpResult<QueryResult> { Data = null, Value = saveSearch.QueryResult };

            return _RunSavedQuery(saveSearch.RichQuery);
        }


        private OpResult<QueryResult> _RunSavedQuery(RichQuery rquery)
        {
            var query     = rquery.Query;
            var execution = fDql.QueryExecution;
            var options   = new OperationOptions
            {
                PropertyProfile = new PropertyProfile
                {
                    FilterMode        = PropertyFilterMode.IncludeTypes,
                    IncludeProperties = fDfs.DocumentPropNames
                }
            };

            var result = fDfs.SearchService.Execute(query, execution, options);

            return new OpResult<QueryResult> { Data = null, Value = result };
        }


        private void _DoneSearch(OpResult<QueryResult> opResult) 
        {
            _DoneSearch(null, opResult);
        }


        private void _DoneSearch(string trigger, OpResult<QueryResult> opResult)
        {
            // A failure thrown inside the background task arrives here as HasError. It is logged
            // and turned into QueryFailed with the exception message.
            if (opResult.HasError)
            {
                fLogger.Error(opResult.Exception);

                fPubSub.Publish(new QueryFailed
                {
                    Trigger = trigger,
                    Message = opResult.Exception.Message
                });

                return;
            }

            var result = opResult.Value;
            
            // A null result is reported as success with a null Status and an empty object array,
            // not as a failure.
            if (result == null)
            {
                fPubSub.Publish(new QueryExecuted
                {
                    Trigger = trigger,
                    Data    = opResult.Data,
                    Status  = null,
                    Objects = new ICmsObject[0]
                });
                return;
            }

            // Only the first repository status is examined, so the result must hold at least one
            // entry. A repository-level error becomes QueryFailed, and its trace goes only to the
            // log.
            var status = result.QueryStatus.RepositoryStatusInfos[0];

            if (status.Status == Status.Error)
            {
                string msg = status.ErrorMessage;

                fLogger.Error(msg + "\n" + status.ErrorTrace);

                fPubSub.Publish(new QueryFailed
                {
                    Trigger = trigger,
                    Message = msg 
                });

                return;
            }

            var qstatus   = _CreateStatus(result);
            var documents = _CreateDocuments(result.DataObjects);

            fPubSub.Publish(new QueryExecuted
            {
                Trigger = trigger,
                Data    = opResult.Data,
                Status  = qstatus,
                Objects = documents
            });
        }


        private OpResult<IEnumerable<SavedSearch>> _StartFetchSavedSearches()
        {
            var srv     = fDfs.QueryStoreService;
            var execSrv = fDql.QueryExecution;
            var filter  = new SavedQueryFilter(SavedQueryAccessibility.Available);
        
            var result = srv.ListSavedQueries(fDfs.RepositoryName, execSrv, filter, null);

            // Saved queries without a query_type come back as null from _CreateSavedSearch and are
            // dropped here.
            var searches = result.DataObjects.Select(_CreateSavedSearch).Where(s => s != null).ToArray();
                        
            return new OpResult<IEnumerable<SavedSearch>>
            {
                Value = searches
            };
        }


        private void _DoneFetchSavedSearches(OpResult<IEnumerable<SavedSearch>> result)
        {
            if (result.HasError)
            {
                fLogger.Error(result.Exception);
                // On failure the cache becomes an empty array, not null. Later FetchSearches calls
                // therefore replay the empty list instead of retrying, and SavedSearchesReady is
                // still published.
                fSavedSearches = new SavedSearch[0];
            }
            else
            {
                fSavedSearches = result.Value;
            }

            _NotifySaveSearchesReady();
        }


        private void _NotifySaveSearchesReady()
        {
            fPubSub.Publish(new SavedSearchesReady
            {
                Searches = fSavedSearches.Cast<IDfSearch>().ToArray()
            });
        }


        private void _Handle(FetchSearches e)
        {
            // A null cache means no fetch has completed yet, so the list is loaded in the
            // background and published from _DoneFetchSavedSearches. Once the cache is set, the
            // cached list is published straight away.
            if (fSavedSearches == null)
            {
                Func<OpResult<IEnumerable<SavedSearch>>> fn = () =>
                {
                    return _StartFetchSavedSearches();
                };

                var task = ParallelHelper.StartLongTask(fn);
                ParallelHelper.ContinueOnMainThread(task, _DoneFetchSavedSearches);
                return;
            }

            _NotifySaveSearchesReady();
        }

        private void _Handle(ExecuteSavedSearch cmd)
        {
            _Execute(cmd.Package, cmd.Token);
        }

        private void _Handle(ExecuteAdvSearch cmd)
        {
            _Execute(cmd.Package, cmd.Token);
        }

        private void _Subscribe()
        {
            fPubSub.Subscribe<FetchSearches>(_Handle)
                   .Subscribe<ExecuteAdvSearch>( _Handle)
                   .Subscribe<ExecuteSavedSearch>(_Handle);
        }

        private object _PackInputData(string text, string where)
        {
            var data = new
            {
                Text       = text,
                Where      = where ?? fDfs.RepositoryName,
                Repository = fDfs.RepositoryName
            };

            return data.ToDynamic();
        }


        private FetchStatus _CreateStatus(QueryResult result, FetchStatus status = null)
        {
            var qstatus = result.QueryStatus;
            // NextIndex is the running offset. With no previous status and 25 objects, it is 0 +
            // 25 = 25. Passing a status whose NextIndex is 25 with 25 more objects gives 50. The
            // only call in this class passes no status, so prev is 0.
            var prev    = (status == null) ? 0 : status.NextIndex;
            var size    = result.DataObjects.Count();

            return new FetchStatus
            {
                QueryId   = result.QueryId,
                HasMore   = qstatus.HasMoreResults,
                ChunkSize = size,
                NextIndex = prev + size,
                Total     = qstatus.GlobalResultsCount
            };
        }


        private IEnumerable<ICmsObject> _CreateDocuments(IEnumerable<DataObject> dataObjects)
        {
            var dfFactory = fDql;

            // ToArray builds every CmsObject at once, so subscribers get a finished list rather
            // than a deferred query.
            return dataObjects.Select(dob => new Depot.CmsObject(dfFactory.CreateSearchedDocumentData(dob))).ToArray();
        }


        private SavedSearch _CreateSavedSearch(DataObject dob)
        {
            var data = fDql.CreateSavedSearchData(dob);

            if (!data.Get("query_type").HasValue())
                return null;

            return new SavedSearch(data);
        }


        private IPubSub        fPubSub;
        private IXLogger       fLogger;
        private IFactory       fDfs;
        private Dql            fDql;
        /// <summary>
        /// Stays null until the first saved-search fetch finishes. After that, it holds either the
        /// loaded list or an empty array.
        /// </summary>
        private IEnumerable<SavedSearch> fSavedSearches;
    }
}
