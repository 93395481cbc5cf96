using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;

namespace Renrilio.Garredex.FS.Services.Core
{
  /// <summary>
  /// This is an interface for the Query Service of the Content Server.
  /// </summary>
  public interface IQueryService : IContextHolder
  {
    /// <summary>
    /// Execution settings travel apart from the query itself, so one query can run under different
    /// execution settings.
    /// </summary>
    QueryResult Execute(Query query, QueryExecution execution, OperationOptions options);
  }
}
