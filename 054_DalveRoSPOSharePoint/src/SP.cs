using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using Microsoft.SharePoint.Client;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// SharePoint names the client shares: content type ids, the item fields read for files and
    /// folders, what is loaded with them, and the CAML view that asks for those fields.
    /// </summary>
    public static class SP
    {
        #region Content types

        public const string DocumentContentTypeId = "0x0101";
        public const string DocumentLinkTypeId = "0x01010A";
        public const string FolderContentTypeId = "0x0120";
        public const string DocumentSetContentTypeId = "0x0120D520";

        #endregion

        #region Item fields

        /// <summary>
        /// The item fields of files and folders that the browser, the cache and the search results
        /// read.
        /// </summary>
        public static readonly string[] FSObjFieldNames =
        {
            "ID", "UniqueId", "FileLeafRef", "FileRef", "FileDirRef", "FSObjType", "Title", "ContentTypeId",
            "HTML_x0020_File_x0020_Type", "CheckoutUser", "owshiddenversion", "_UIVersionString", "_Level",
            "File_x0020_Type", "File_x0020_Size", "Created", "Author", "Modified", "Editor", "_CheckinComment",
        };

        /// <summary>
        /// The fields every CAML search asks for, before the plan's own.
        /// </summary>
        public static readonly string[] DefaultViewFields = FSObjFieldNames;

        #endregion

        #region Loads

        /// <summary>
        /// A file with its item and the item's list, as the data factory reads them; Exists lets a
        /// missing file load and be told apart.
        /// </summary>
        public static readonly Expression<Func<File, object>>[] FileAtts =
        {
            f => f.Exists, f => f.Name, f => f.ServerRelativeUrl, f => f.UniqueId, f => f.CheckOutType,
            f => f.ListItemAllFields,
            f => f.ListItemAllFields.ParentList.Id, f => f.ListItemAllFields.ParentList.ParentWebUrl,
            f => f.ListItemAllFields.ParentList.ParentWeb.Id, f => f.ListItemAllFields.ParentList.RootFolder.ServerRelativeUrl,
        };

        public static readonly Expression<Func<Folder, object>>[] FolderAtts =
        {
            f => f.Name, f => f.ServerRelativeUrl, f => f.ListItemAllFields,
            f => f.ListItemAllFields.ParentList.Id, f => f.ListItemAllFields.ParentList.ParentWebUrl,
            f => f.ListItemAllFields.ParentList.ParentWeb.Id, f => f.ListItemAllFields.ParentList.RootFolder.ServerRelativeUrl,
        };

        /// <summary>
        /// What tells whether a cached copy of a file is still current: its name, version stamp and
        /// check-out user.
        /// </summary>
        public static readonly Expression<Func<File, object>>[] FileIdAtts =
        {
            f => f.UniqueId, f => f.ListItemAllFields["FileLeafRef"], f => f.ListItemAllFields["owshiddenversion"],
            f => f.ListItemAllFields["CheckoutUser"],
        };

        #endregion

        #region Session data

        /// <summary>
        /// The data kept with a work-set entry, by kind, so the entry can be rebuilt without the
        /// server.
        /// </summary>
        public static readonly string[] WebSessionAtts =
        {
            "Id", "Title", "Description", "RecycleBinEnabled", "ServerRelativeUrl", "ParentWeb.Id", "ParentWebUrl",
        };

        public static readonly string[] ListSessionAtts =
        {
            "Id", "Title", "Description", "BaseType", "ForceCheckout", "EnableVersioning", "EnableMinorVersions",
            "EnableFolderCreation", "RootFolder.ServerRelativeUrl", "ParentWeb.Id", "ParentWebUrl", "SiteUrl",
        };

        public static readonly string[] FolderSessionAtts =
        {
            "ID", "UniqueId", "Title", "FileLeafRef", "FileRef", "FileDirRef", "FSObjType", "ContentTypeId",
            "HTML_x0020_File_x0020_Type", "ListId", "RootFolder.ServerRelativeUrl", "ParentWeb.Id", "ParentWebUrl",
        };

        #endregion

        #region CAML

        /// <summary>
        /// A view of the given fields in the folder's own items, one page of rowLimit rows.
        /// </summary>
        public static string ViewXml(IEnumerable<string> fields, int rowLimit) =>
            $"<View><ViewFields>{_FieldRefs(fields)}</ViewFields><RowLimit Paged=\"TRUE\">{rowLimit}</RowLimit></View>";

        /// <summary>
        /// A view of one field in the given scope, e.g. "RecursiveAll".
        /// </summary>
        public static string ViewXml(string field, string scope) =>
            $"<View Scope=\"{SecurityElement.Escape(scope)}\"><ViewFields>{_FieldRefs(new[] { field })}</ViewFields></View>";

        static string _FieldRefs(IEnumerable<string> fields) =>
            string.Concat(fields.Select(f => $"<FieldRef Name=\"{SecurityElement.Escape(f.Trim())}\" />"));

        #endregion
    }
}
