/*
 * Shared field-name lists, CAML view templates and placeholder tokens from which queries are
 * built.
 */
using DalveRo.Library.Profile;

namespace DalveRo.SP.Common.Model {
    public static class SpCaml {
        public static readonly string[] BuildInFetchFieldNames = new [] { 
            "GUID", "FileLeafRef", "FileRef", "_UIVersionString",
            "_dlc_DocId", "File_x0020_Type", "File_x0020_Size",
            "FileDirRef", "Created", "Author", "Modified", "Editor", "CheckoutUser", "_CheckinComment" 
        };
        public static readonly string[] BuildInDisplayFieldNames = new[] { "CheckoutUser", "FileLeafRef", "Modified", "Editor" };
        public static readonly string[] BuildInQueryFieldNames = new[] { 
            "GUID", "FileLeafRef", "FileRef",  "_UIVersionString", 
            "_dlc_DocId", "File_x0020_Type", "CheckoutUser", "FSObjType"
        };
        /// <summary>
        /// Formatting with a field name gives one element, e.g. "&lt;FieldRef Name='Created'
        /// /&gt;".
        /// </summary>
        public static readonly string FieldRefTemplate = "<FieldRef Name='{0}' />";
        /// <summary>
        /// The slots are filled in order with the query body, the concatenated view fields and the
        /// row limit.
        /// </summary>
        public static readonly string ViewFetchTemplate = @"<View>
                    <Query>{0}</Query>
                    <ViewFields>{1}</ViewFields>
                    <RowLimit>{2}</RowLimit>
                </View>";
        /// <summary>
        /// The slots are the view scope, two fragments inserted exactly as given, and the row
        /// limit.
        /// </summary>
        public static readonly string QueryTemplate = @"<View Scope='{0}'>
                    {1}
                    {2}
                    <RowLimit>{3}</RowLimit>
                </View>";
        public static readonly string WhereTemplate = "<Where>{0}</Where>";

        public static readonly string ActiveUserId = "$ACTIVE_USER_ID$";
        public static readonly string OrderBy = "$ORDER_BY$";
        /// <summary>
        /// string.Format treats '$' as plain text, so formatting with "user1" gives "$$user1$$",
        /// the name wrapped in UserNameSep on both sides.
        /// </summary>
        public static readonly string UserName = "$${0}$$";
        public static readonly string UserNameSep = "$$";

        public static readonly IFieldInfo FSObjType = new Library.Profile.Core.FieldInfo("FSObjType", FieldType.Integer);
    }
}
