/*
 * Request to query the items of a list, seeded from a search result id: the id and both relative
 * urls are copied from it, and QuerySubFolder is derived from them. The remaining members, such as
 * the query template, field names, display fields and work package, are plain settable properties
 * filled in afterwards.
 */
using System.Collections.Generic;
using DalveRo.Library.Extension;
using DalveRo.Library.Profile;
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Message {
  internal sealed class QueryListItemsRequest : IQueryListItemsRequest, IXNodeActionPackage {
    public QueryListItemsRequest(ISearchResultId resultId) {
      Id = resultId;
      ListRelativeUrl = resultId.ListRelativeUrl;
      FolderRelativeUrl = resultId.FolderRelativeUrl;
      // Set when the list url does not Match the folder url. It is computed once here, so changing
      // either url later leaves it unchanged.
      QuerySubFolder = !ListRelativeUrl.Match(FolderRelativeUrl);
    } // QueryListItemsRequest


    public IXId Id { get; set; } // Id
    public TaskSeverity TaskSeverity { get; set; } // TaskSeverity
    public IWorkPackage WorkPackage { get; set; } // WorkPackage
    public string ProfileName { get; set; } // ProfileName
    public object Source { get; set; } // Source
    public int ActionKey { get; set; } // ActionKey
    public string ListRelativeUrl { get; set; } // ListRelativeUrl
    public string FolderRelativeUrl { get; set; } // FolderRelativeUrl
    public bool QuerySubFolder { get; set; } // QuerySubFolder
    public string QueryTemplate { get; set; } // QueryTemplate
    public IEnumerable<string> QueryFieldNames { get; set; } // QueryFieldNames
    public IEnumerable<IFieldInfo> DisplayFields { get; set; } // DisplayFields
  } // class - QueryListItemsRequest
} // namespace - DalveRo.SP.Message
