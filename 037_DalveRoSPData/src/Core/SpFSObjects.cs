/*
 * Resolves a SharePoint web, list, folder and file from a list item packet, then loads chosen
 * properties on request. The packet constructor only obtains client object references, either by
 * GUIDs or by the search result's web URL and list title. The Load methods fill in properties. The
 * folder queries read the folder's name and URL, so LoadFolder must run before them.
 */
using Microsoft.SharePoint.Client;
using DalveRo.Library.Extension;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Extension;
using DalveRo.SP.Data.Packet;

namespace DalveRo.SP.Data.Core
{
    // The SP file system item set : Web, List, Folder, File
    internal sealed class SpFSObjects
    {
        public SpFSObjects(ClientContext context, ListItemPacket packet)
        {
            this._Initialize(context, packet);
        }
        
        public SpFSObjects(ClientContext context, ISpLocator locator)
        {
        }

        /// <summary>
        /// Set only by the packet constructor; the locator constructor leaves all four null.
        /// </summary>
        public Web Web { get; private set; }
        public List List { get; private set; }
        public Folder Folder { get; private set; }
        public File File { get; private set; }

        /// <summary>
        /// Each access builds a new query from the BuildInRecursiveViewQueryXml view, scoped to the
        /// folder's URL, and executes it, so callers should keep the result rather than read the
        /// property repeatedly.
        /// </summary>
        public ListItemCollection AllItemsInFolder
        {
            get
            {
                var camlQuery = new CamlQuery();
                // A null Folder, as the locator constructor leaves it, fails here before its URL
                // is read.
                if (Folder == null) { throw new System.NullReferenceException(); }
                camlQuery.FolderServerRelativeUrl = Folder.ServerRelativeUrl;
                camlQuery.ViewXml = SpCamlFactory.BuildInRecursiveViewQueryXml;
                var collection = List.GetItems(camlQuery);

                Folder.Context.LoadAndExecute(collection);

                return collection;
            }
        }

        /// <summary>
        /// Finds the folder's own list item by querying the parent folder for an entry with the
        /// folder's name, requesting Title and FileLeafRef. Yields null when no item or more than
        /// one item matches. Needs Folder.Name and ServerRelativeUrl loaded.
        /// </summary>
        public ListItem FolderItem
        {
            get
            {
                var query = new CamlQuery{
                    FolderServerRelativeUrl = this.FolderParentUrl,
                    ViewXml = SpCamlFactory.CreateFolderFetchByNameXml(this.Folder.Name, "Title", "FileLeafRef"),
                };
                var items = this.List.GetItems(query);
                this.Folder.Context.LoadAndExecute(items);
                return items.Count == 1 ? items[0] : null;
            }
        }

        /// <summary>
        /// Derived from the folder's ServerRelativeUrl, so LoadFolder must run first.
        /// </summary>
        public string FolderParentUrl
        {
            get
            {
                return this.Folder.ServerRelativeUrl.GetParentUrl();
            }
        }

        public void LoadList()
        {
            this.Web.Context.LoadAndExecute(this.List,
                list => list.Id,
                list => list.Title,
                list => list.RootFolder.ServerRelativeUrl
            );
        }

        /// <summary>
        /// Both branches load the name, URL and parent folder; only the non-2010 branch also
        /// fetches the parent list and web IDs through ListItemAllFields.
        /// </summary>
        public void LoadFolder(ISpConfig config)
        {
            if (config.IsSP2010Server)
            {
                this.Folder.Context.LoadAndExecute(this.Folder,
                    f => f.Name,
                    f => f.ServerRelativeUrl,
                    f => f.ParentFolder
                );
            }
            else
            {
                this.Folder.Context.LoadAndExecute(this.Folder,
                    f => f.Name,
                    f => f.ServerRelativeUrl,
                    f => f.ParentFolder,
                    f => f.ListItemAllFields.ParentList.Id,
                    f => f.ListItemAllFields.ParentList.ParentWeb.Id
                );
            }
        }

        /// <summary>
        /// Loads the file's name, checkout and lock state, plus its list's ID, title, root folder
        /// URL, web ID and versioning flags in one call, so list details are readable without
        /// LoadList.
        /// </summary>
        public void LoadFile()
        {
            this.File.Context.LoadAndExecute(this.File,
                f => f.Name,
                f => f.ServerRelativeUrl,
                f => f.ListItemAllFields,
                f => f.ListItemAllFields.ParentList,
                f => f.ListItemAllFields.ParentList.Id,
                f => f.ListItemAllFields.ParentList.Title,
                f => f.ListItemAllFields.ParentList.RootFolder.ServerRelativeUrl,
                f => f.ListItemAllFields.ParentList.ParentWeb.Id,
                f => f.ListItemAllFields.ParentList.EnableVersioning,
                f => f.ListItemAllFields.ParentList.EnableMinorVersions,
                f => f.CheckOutType,
                f => f.LockedByUser,
                f => f.CheckInComment
            );
        }
        
        private void _Initialize(ClientContext context, ListItemPacket packet)
        {
            // A non-null SearchResultId selects lookup by web URL and list title; otherwise the
            // packet's web and list GUIDs are used.
            var searchId = packet.SearchResultId;
            if (searchId != null)
            {
                this._InitializeWithSearchResultId(context, packet, searchId);
            }
            else
            {
                this._InitializeWithId(context, packet);
            }
        }

        private void _InitializeWithId(ClientContext context, ListItemPacket packet)
        {
            this.Web = context.Site.OpenWebById(packet.WebGuid);
            this.List = this.Web.Lists.GetById(packet.ListGuid);
            this.Folder = this.Web.GetFolderByServerRelativeUrl(packet.RelativeUrl);
            // Folder and File are requested for the same RelativeUrl.
            this.File = this.Web.GetFileByServerRelativeUrl(packet.RelativeUrl);
        }

        private void _InitializeWithSearchResultId(ClientContext context, ListItemPacket packet, ISearchResultId searchId)
        {
            this.Web = context.Site.OpenWeb(searchId.WebRelativeUrl);
            this.List = this.Web.Lists.GetByTitle(searchId.ListTitle);
            this.Folder = this.Web.GetFolderByServerRelativeUrl(searchId.FolderRelativeUrl);
            // The folder comes from the search result, while the file still uses the packet's
            // RelativeUrl.
            this.File = this.Web.GetFileByServerRelativeUrl(packet.RelativeUrl);
        }
    }
}
