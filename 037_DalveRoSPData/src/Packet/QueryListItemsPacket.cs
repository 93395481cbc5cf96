/*
 * Turns a list-items query request into a CAML query and fills its user placeholders with numeric
 * ids. Both methods read Query.ViewXml, which is copied from the request template at construction
 * and then edited in place by InitializeQueryWithUserIds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.SharePoint.Client;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Message;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Packet
{
    internal sealed class QueryListItemsPacket
    {
        public QueryListItemsPacket(IQueryListItemsRequest request)
        {
            ListRelativeUrl = request.ListRelativeUrl;

            Query = new CamlQuery();

            // Without QuerySubFolder the folder URL stays unset, even when the request carries
            // one.
            if (request.QuerySubFolder)
                Query.FolderServerRelativeUrl = request.FolderRelativeUrl;

            Query.ViewXml = request.QueryTemplate;

            // For sort, filter and etc... 
            FieldNames = request.QueryFieldNames;
        }

        public string ListRelativeUrl { get; private set; }
        public CamlQuery Query { get; private set; }
        public IEnumerable<string> FieldNames { get; private set; }

        public IEnumerable<string> ExtractUserNamesInQuery()
        {
            return Query.ViewXml.Extract(SpCaml.UserNameSep, "");
        }

        public void InitializeQueryWithUserIds(Func<string, int> userIdProvider)
        {
            // Process ActiveUserId
            Query.ViewXml = Query.ViewXml.Replace(SpCaml.ActiveUserId,
                userIdProvider(SpCaml.ActiveUserId).ToString(CultureInfo.InvariantCulture));

            // Process other user names
            var userNames = Query.ViewXml.Extract(SpCaml.UserNameSep, "");
            // Each extracted name's formatted SpCaml.UserName placeholder is replaced in turn by
            // its id, asking the provider once per extracted name.
            userNames.ForEach(userName => _InitializeQueryWithUserId(userIdProvider, userName));
        }

        private void _InitializeQueryWithUserId(Func<string, int> userIdProvider, string userName)
        {
            var userId = userIdProvider(userName).ToString(CultureInfo.InvariantCulture);
            Query.ViewXml = Query.ViewXml.Replace(
                string.Format(SpCaml.UserName, userName), userId);
        }
    }
}
