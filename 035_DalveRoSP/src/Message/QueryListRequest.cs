/*
 * Plain settable request naming a list by relative url, together with a work package.
 */
using DalveRo.Library.Work;
using DalveRo.SP.Common.Message;

namespace DalveRo.SP.Message {
  internal sealed class QueryListRequest : IQueryListRequest {
    public string ListRelativeUrl { get; set; } // ListRelativeUrl
    public IWorkPackage WorkPackage { get; set; } // WorkPackage
  } // class - QueryListRequest
} // namespace - DalveRo.SP.Message
