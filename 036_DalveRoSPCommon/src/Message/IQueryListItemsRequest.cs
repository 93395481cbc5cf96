/*
 * A settable request for a list's items: the list URL and an optional folder URL, whether
 * subfolders are queried, a query template, and the fields to query and to display.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Message
{
    public interface IQueryListItemsRequest : IXNodeActionPackage
    {
        string ListRelativeUrl { get; set; }
        bool QuerySubFolder { get; set; }
        string FolderRelativeUrl { get; set; }
        string QueryTemplate { get; set; }
        IEnumerable<string> QueryFieldNames { get; set; }
        IEnumerable<IFieldInfo> DisplayFields { get; set; }

    }
}
