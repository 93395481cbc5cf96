using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using DalveRo.SPO.Domain.Metadata;
using File = Microsoft.SharePoint.Client.File;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// Loads and transfers the client repeats: the server kind, webs and libraries with what the
    /// data factory reads of them, load-and-run, and file content both ways.
    /// </summary>
    public static class Extensions
    {
        #region Server

        /// <summary>
        /// SharePoint 2013 reports server version 15.
        /// </summary>
        public static bool Is2013(this ClientContext ctx) => ctx.ServerVersion.Major == 15;

        public static bool IsOnline(this ClientContext ctx) => ctx.Credentials is SharePointOnlineCredentials;

        #endregion

        #region Loads

        public static void LoadWeb(this ClientContext ctx, Web web) =>
            ctx.Load(web, w => w.Id, w => w.Title, w => w.Description, w => w.RecycleBinEnabled, w => w.ServerRelativeUrl,
                w => w.ParentWeb.Id, w => w.ParentWeb.ServerRelativeUrl, w => w.CurrentUser);

        public static void LoadWebs(this ClientContext ctx, WebCollection webs) =>
            ctx.Load(webs, ws => ws.Include(w => w.Id, w => w.Title, w => w.Description, w => w.RecycleBinEnabled,
                w => w.ServerRelativeUrl, w => w.ParentWeb.Id, w => w.ParentWeb.ServerRelativeUrl));

        public static void LoadList(this ClientContext ctx, List list) =>
            ctx.Load(list, l => l.Id, l => l.Title, l => l.Description, l => l.BaseType, l => l.BaseTemplate,
                l => l.DocumentTemplateUrl, l => l.DraftVersionVisibility, l => l.EnableAttachments, l => l.EnableFolderCreation,
                l => l.EnableMinorVersions, l => l.EnableVersioning, l => l.ForceCheckout, l => l.ImageUrl, l => l.IsCatalog,
                l => l.IsPrivate, l => l.IsSiteAssetsLibrary, l => l.ItemCount, l => l.RootFolder.ServerRelativeUrl,
                l => l.ParentWeb.Id, l => l.ParentWebUrl);

        /// <summary>
        /// The visible document libraries of a web.
        /// </summary>
        public static void LoadDocumentLibraries(this ClientContext ctx, ListCollection lists) =>
            ctx.Load(lists, ls => ls.Where(l => l.BaseType == BaseType.DocumentLibrary && !l.Hidden)
                .Include(l => l.Id, l => l.Title, l => l.Description, l => l.BaseType, l => l.BaseTemplate,
                    l => l.DocumentTemplateUrl, l => l.DraftVersionVisibility, l => l.EnableAttachments, l => l.EnableFolderCreation,
                    l => l.EnableMinorVersions, l => l.EnableVersioning, l => l.ForceCheckout, l => l.ImageUrl, l => l.IsCatalog,
                    l => l.IsPrivate, l => l.IsSiteAssetsLibrary, l => l.ItemCount, l => l.RootFolder.ServerRelativeUrl,
                    l => l.ParentWeb.Id, l => l.ParentWebUrl));

        /// <summary>
        /// Loads an object (a file or folder with what the data factory reads, else its default
        /// properties) and runs the batch.
        /// </summary>
        public static void LoadAndExecute<T>(this ClientRuntimeContext ctx, T clientObject) where T : ClientObject =>
            clientObject.LoadAndExecute(ctx);

        public static void LoadAndExecute<T>(this T clientObject, ClientRuntimeContext ctx) where T : ClientObject
        {
            switch (clientObject)
            {
                case File file: ctx.Load(file, SP.FileAtts); break;
                case Folder folder: ctx.Load(folder, SP.FolderAtts); break;
                default: ctx.Load(clientObject); break;
            }
            ctx.ExecuteQuery();
        }

        /// <summary>
        /// Runs what is still batched, so a direct transfer sees its effects.
        /// </summary>
        public static void ClearPendingRequest(this ClientRuntimeContext ctx)
        {
            if (ctx.HasPendingRequest)
                ctx.ExecuteQuery();
        }

        #endregion

        #region Values

        public static void SetTaxonomyFieldValue(this ClientContext ctx, ListItem item, string internalName, IEnumerable<ITaxTerm> terms)
        {
            item[internalName] = new TaxonomyFieldValueCollection(terms.Select(t => new TaxonomyFieldValue
            {
                Label = t.Name,
                TermGuid = t.Id.ToString(),
            }));
        }

        #endregion

        #region Content

        public static byte[] Download(this File file, ClientContext ctx)
        {
            using (var info = File.OpenBinaryDirect(ctx, file.ServerRelativeUrl))
            using (var buffer = new MemoryStream())
            {
                info.Stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// Writes a local file over the file at the server-relative URL (or as a new file there).
        /// </summary>
        public static void UploadTo(this string localPath, string serverRelativeUrl, ClientContext ctx)
        {
            using (var stream = System.IO.File.OpenRead(localPath))
            {
                File.SaveBinaryDirect(ctx, serverRelativeUrl, stream, true);
            }
        }

        #endregion
    }
}
