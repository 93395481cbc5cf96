/*
 * Fetches schema data from the repository and feeds it into the pub/sub flow that SchemaDepot and
 * TypeDepot listen to. Each public Fetch method first asks a depot to republish what it already
 * holds, and starts a query only when that call returns false. A query runs as a long background
 * task that executes a DQL passthrough query and wraps the rows in a *Fetched event. The
 * continuation runs on the main thread and either logs the error or publishes the event.
 * FetchSchema, which SchemaDepot publishes when no saved schema loads, starts every query at once.
 */
using System;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Services.Core;
using DalveRo.DS.Common.Queries;
using DalveRo.DS.Dfs;
using DalveRo.DS.Query.Events;
using DalveRo.Kit;
using DalveRo.Kit.Async;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Events;
using DalveRo.Log;
using static Renrilio.Garredex.FS.DataModel.Core.Schema.PropertyInfoFilter;
using Renrilio.Garredex.FS.DataModel.Core.Schema;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;

namespace DalveRo.DS.Query.Schema
{
  internal sealed class SchemaProvider : IDisposable, ISchemaProvider
  {
    private IPubSub fPubSub;
    private IXLogger fLogger;
    private IFactory fDfs;
    private Dql fDql;
    private SchemaDepot fDepot;
    private TypeDepot fTypes;

    public SchemaProvider(IPubSub pubsub, IXLogger logger, IFactory dfs, Dql dql, SchemaDepot depot, TypeDepot types)
    {
      fPubSub = pubsub;
      fLogger = logger;
      fDfs = dfs;
      fDql = dql;
      fDepot = depot;
      fTypes = types;
      _Subscribe();
    }

    #region ISchemaProvider

    public string RepositoryName => fDfs.RepositoryName;

    public void FetchFolderTypes()
    {
      if (!fDepot.NotifyFolderTypesReady())
        _FetchFolderTypes();
    }

    public void FetchDocumentTypes()
    {
      if (!fDepot.NotifyDocumentTypesReady())
        _FetchDocumentTypes();
    }

    public void FetchFormats(string type)
    {
      if (!fDepot.NotifyFormatsReady(type))
        _FetchFormats(type);
    }

    public void FetchTemplates()
    {
      if (!fDepot.NotifyTemplatesReady())
        _FetchTemplates();
    }

    public void FetchXmlApps()
    {
      if (!fDepot.NotifyXmlAppsReady())
        _FetchXmlApps();
    }

    /// <summary>
    /// Object types are served as document types; folder types are not included.
    /// </summary>
    public void FetchObjectTypes()
    {
      FetchDocumentTypes();
    }

    public void FetchTypeInfo(string objectType)
    {
      if (!fTypes.NotifyTypeInfoReady(objectType))
        _FetchTypeInfo(objectType);
    }
    #endregion

    #region Others

    #region IDisposable

    /// <summary>
    /// Purges the subscriptions and drops every dependency; repeated calls find fPubSub null and
    /// skip the purge.
    /// </summary>
    public void Dispose()
    {
      if (fPubSub != null)
      {
        fPubSub.Purge();
        fPubSub = null;
      }
      fLogger = null;
      fDfs = null;
      fDql = null;
      fDepot = null;
      fTypes = null;
    }
    #endregion

    /// <summary>
    /// Formats are fetched only for dm_document here; other types go through FetchFormats.
    /// </summary>
    private void _FetchAll()
    {
      _FetchFolderTypes();
      _FetchDocumentTypes();
      _FetchTemplates();
      _FetchXmlApps();
      _FetchFormats("dm_document");
    }

    private void _FetchFolderTypes()
    {
      var query = fDql.FolderTypeQuery;
      ParallelHelper
        .StartLongTask(() => _StartFetch<FolderTypesFetched>(query))
        .ContinueOnMainThread(_DoneFetch);
    }

    private void _FetchDocumentTypes()
    {
      var query = fDql.DocumentTypeQuery;
      ParallelHelper
        .StartLongTask(() => _StartFetch<DocumentTypesFetched>(query))
        .ContinueOnMainThread(_DoneFetch);
    }

    private void _FetchTemplates()
    {
      var query = fDql.TemplateQuery;
      ParallelHelper
        .StartLongTask(() => _StartFetch<TemplatesFetched>(query))
        .ContinueOnMainThread(_DoneFetch);
    }

    private void _FetchXmlApps()
    {
      var query = fDql.XmlConfigQuery;
      ParallelHelper
        .StartLongTask(() => _StartFetch<XmlAppsFetched>(query))
        .ContinueOnMainThread(_DoneFetch);
    }

    private void _FetchFormats(string type)
    {
      var query = fDql.FormatQuery(type);
      // The event is built before the task starts so the object type travels with the results, and
      // SchemaDepot uses it as the key when storing formats.
      var @event = new FormatsFetched()
      {
        ObjectType = type
      };
      ParallelHelper
        .StartLongTask(() => _StartFetch(query, @event))
        .ContinueOnMainThread(_DoneFetch);
    }

    /// <summary>
    /// Runs on the background task, and each returned data object becomes one schema record via
    /// fDql.CreateSchemaData. When a pre-built event is passed, its Data is filled in; otherwise a
    /// new T is created, which is how the four parameterless fetches get their event.
    /// </summary>
    private OpResult<T> _StartFetch<T>(PassthroughQuery query, T @event = null)
      where T : SchemaFetched, new()
    {
      var qe = fDql.QueryExecution;
      var data = fDfs.QueryService
        .Execute(query, qe, null)
        .DataObjects
        .Select(obj => fDql.CreateSchemaData(obj))
        .ToArray();

      if (@event != null)
        @event.Data = data;

      return new OpResult<T>()
      {
        Value = @event ?? new T()
        {
          Data = data
        }
      };
    }

    /// <summary>
    /// Runs on the main thread. On error nothing is published, so no SchemaReady follows and the
    /// exception only reaches the log.
    /// </summary>
    private void _DoneFetch<T>(OpResult<T> result)
    {
      if (result.HasError)
      {
        fLogger.Error(result.Exception);
        return;
      }
      fPubSub.Publish(result.Value);
    }

    private void _FetchTypeInfo(string objectType)
    {
      var @event = new TypeInfoFetched()
      {
        ObjectType = objectType
      };
      ParallelHelper
        .StartLongTask(() => _StartFetchTypeInfo(@event))
        .ContinueOnMainThread(_DoneFetch);
    }

    /// <summary>
    /// Asks the schema service for the type's info in the connected repository, with values
    /// included. The result is wrapped in DmTypeInfo on the same event that carries the type name.
    /// </summary>
    private OpResult<TypeInfoFetched> _StartFetchTypeInfo(TypeInfoFetched @event)
    {
      var options = new OperationOptions()
      {
        SchemaProfile = new SchemaProfile()
        {
          IncludeValues = true,
          PropertyFilter = SEEABLE & READABLE & USETYPEEXCLUDED
        }
      };
      var ti = fDfs
        .SchemaService
        .GetTypeInfo(fDfs.RepositoryName, null, @event.ObjectType, options);

      @event.TypeInfo = new DmTypeInfo(ti);
      return new OpResult<TypeInfoFetched>()
      {
        Value = @event
      };
    }

    private void _Handle(FetchSchema e)
    {
      _FetchAll();
    }

    private void _Handle(FetchTypeInfo e)
    {
      _FetchTypeInfo(e.ObjectType);
    }

    private void _Subscribe()
    {
      fPubSub
        .Subscribe<FetchSchema>(_Handle)
        .Subscribe<FetchTypeInfo>(_Handle);
    }
    #endregion
  }
}
