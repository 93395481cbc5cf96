using System;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;

namespace Renrilio.Garredex.FS.Services.Core
{
  /// <summary>
  /// This is an interface for the Query Store Service of the Content Server.
  /// </summary>
  public interface IQueryStoreService : IContextHolder
  {
    /// <summary>
    /// Filters saved queries in one repository named by a plain string.
    /// </summary>
    DataPackage ListSavedQueries(String repository, QueryExecution exec, SavedQueryFilter filter, OperationOptions options);

    SavedQuery LoadSavedQuery(ObjectIdentity savedQueryId, QueryExecution exec, OperationOptions options);

    /// <summary>
    /// The results set is passed alongside the query, so saved results need not be recomputed.
    /// </summary>
    ObjectIdentity SaveQuery(DataObject @object, RichQuery richQuery, QueryExecution exec, ObjectIdentitySet results, OperationOptions options);
  }
}
