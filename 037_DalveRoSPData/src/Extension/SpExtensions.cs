/*
 * Adds extension methods over SharePoint's client object model. Most are wrappers that queue a
 * load or an update and call ExecuteQuery at once, so each call is one server round trip. Others
 * map versioning settings to VersionMode and CheckinType, find a list from a path or a GUID path
 * from a file, and pass recycle-bin actions to Language.NoThrow.
 */
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Extension
{
    /// <summary>
    /// SharePoint client extension methods
    /// </summary>
    internal static class SpExtensions
    {
        public static ClientContext ClientContext(this ClientObject obj)
        {
            // Returns null when the object's context is a ClientRuntimeContext that is not a
            // ClientContext.
            return (obj.Context as ClientContext);
        }

        public static void Fetch<T>(this ClientContext context, T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // Loads only the requested properties, or the defaults when none are given, and
            // executes at once, so any other requests pending on the context are sent too.
            context.Load<T>(clientObject, retrievals);
            context.ExecuteQuery();
        }

        public static void LoadAndExecute<T>(this ClientRuntimeContext context, T clientObject, params Expression<Func<T, object>>[] retrievals) where T : ClientObject
        {
            // A null object returns without contacting the server.
            if (clientObject == null)
            {
                return;
            }

            context.Load<T>(clientObject, retrievals);
            context.ExecuteQuery();
        }

        public static void UpdateAndExecute<T>(this ClientRuntimeContext context, T listItem) where T : ListItem
        {
            if (listItem == null)
            {
                return;
            }

            // The update is queued and the item reloaded in the same ExecuteQuery, so after the
            // save the item holds the server's values.
            listItem.Update();
            context.Load<T>(listItem);
            context.ExecuteQuery();
        }

        public static IEnumerable<T> FetchQuery<T>(this ClientContext context, IQueryable<T> query) where T : ClientObject
        {
            // The enumerable from LoadQuery is filled only by the ExecuteQuery call below.
            var result = context.LoadQuery<T>(query);
            context.ExecuteQuery();
            return result;
        }

        public static VersionMode QueryVersionMode(this List list)
        {
            // With versioning off the mode is Undefined; otherwise it is Minor when minor versions
            // are enabled and Major when they are not.
            if (!list.EnableVersioning)
            {
                return VersionMode.Undefined;
            }

            return (list.EnableMinorVersions) ? VersionMode.Minor : VersionMode.Major;
        }

        public static VersionMode QueryVersionMode(this File file)
        {
            // Needs the file's list item and its parent list loaded, with the versioning
            // properties.
            return (file.ListItemAllFields.ParentList.QueryVersionMode());
        }

        public static CheckinType ToCheckinType(this VersionMode versionMode)
        {
            switch (versionMode)
            {
                case VersionMode.Minor:
                    return CheckinType.MinorCheckIn;
                case VersionMode.Major:
                    return CheckinType.MajorCheckIn;
                default:
                    // Undefined, or any other value, maps to OverwriteCheckIn.
                    return CheckinType.OverwriteCheckIn;
            }
        }

        /// <summary>
        /// To acquire List object from SPClient with PosixPath
        /// Ex: "/sites/" + SiteAlias + "/ListAlias"
        /// </summary>
        public static List ToList(this string listRelativeUrl, ClientContext context)
        {
            string parentUrl = listRelativeUrl.GetParentUrl();
            string targetName = listRelativeUrl.GetLastUrlSegment();

            // The last segment is matched against list titles, not URLs, and no query is executed
            // here, so the caller must still load the returned List.
            Web parentWeb = context.Site.OpenWeb(parentUrl);
            List list = parentWeb.Lists.GetByTitle(targetName);

            return list;
        }

        public static SpGuidPath GuidPath(this File file)
        {
            // The item's GUID field must be loaded as a Guid value for the cast to work.
            return (new SpGuidPath(file.ListItemAllFields.ParentList.ParentWeb.Id,
                                   file.ListItemAllFields.ParentList.Id,
                                   (Guid)file.ListItemAllFields["GUID"]));
        }

        #region SP Client Extension for FileVersion 4.0

        public static Exception SafeDeleteObject(this RecycleBinItem self)
        {
            // DeleteObject and Restore only queue requests in the client object model, so an
            // ExecuteQuery is still needed before they take effect.
            return Language.NoThrow(new Action(self.DeleteObject), null);
        }

        public static Exception SafeRestore(this RecycleBinItem self)
        {
            return Language.NoThrow(new Action(self.Restore), null);
        }

        #endregion
    }

    #region End of File
    #endregion
}
