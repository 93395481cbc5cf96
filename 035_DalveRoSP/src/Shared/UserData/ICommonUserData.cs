/*
 * Shared user data: saved search result ids, an import check-in flag, the import schema name and
 * link attribute value, and the remove mode, all settable.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Shared.UserData
{
    internal interface ICommonUserData
    {
        IEnumerable<ISearchResultId> SearchResultIds { get; set; }

        bool ImportCheckinRequested { get; set; }
        string ImportSchemaName { get; set; }
        string ImportLinkAttrsValue { get; set; }
        RemoveMode RemoveMode { get; set; }
    }
}
