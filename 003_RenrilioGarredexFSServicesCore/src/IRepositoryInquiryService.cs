using System.Collections.Generic;
using System.ServiceModel;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Query;
using Renrilio.Garredex.FS.Runtime.Context;

namespace Renrilio.Garredex.FS.Services.Core
{
  /// <summary>
  /// This is an interface for the Repository Inquiry Service of the Content Server.
  /// </summary>
  public interface IRepositoryInquiryService : IContextHolder
  {
    /// <summary>
    /// Options are the only input; every known repository is listed.
    /// </summary>
    List<Repository> GetRepositoryList(OperationOptions options);

    /// <summary>
    /// Takes ids as a list and answers with an identity set.
    /// </summary>
    ObjectIdentitySet GetRepositoryNameByObjectId(List<ObjectId> objectIdList, OperationOptions options);
  }
}
