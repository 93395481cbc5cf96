/*
 * Holds per-user options that travel with command requests: search result ids, the import check-in
 * flag, the import schema name, the link attribute value and the remove mode. The DataMember names
 * set the serialized keys, so changing a Name changes the key that is written and read. The
 * constructor gives every property a non-null default, with RemoveMode.Everywhere as the remove
 * mode.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using DalveRo.Library;
using DalveRo.Library.Model;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Shared.UserData
{
    [DataContract]
    internal sealed class CommonUserData : ICommonUserData
    {
        public CommonUserData()
        {
            // Starts as an empty array rather than null, so callers can enumerate it without a
            // null check.
            SearchResultIds = new ISearchResultId[0];
            ImportCheckinRequested = false;
            ImportSchemaName = string.Empty;
            ImportLinkAttrsValue = string.Empty;
            RemoveMode = RemoveMode.Everywhere;
        }

        #region Properties

        [DataMember(Name = "search_results")]
        public IEnumerable<ISearchResultId> SearchResultIds { get; set; }

        [DataMember(Name = "import_checkin_requested")]
        public bool ImportCheckinRequested { get; set; }

        [DataMember(Name = "import_schema_name")]
        public string ImportSchemaName { get; set; }

        [DataMember(Name = "import_link_attrs_value")]
        public string ImportLinkAttrsValue { get; set; }

        [DataMember(Name = "remove_mode")]
        public RemoveMode RemoveMode { get; set; }
        #endregion
    }
}
