using System;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// The folder of a container (a library or a folder in it) on a context, with its URL and its
    /// library's minor-version setting read in one round trip.
    /// </summary>
    public sealed class SpFolder
    {
        public SpFolder(ClientContext ctx, ICmsObject container)
        {
            Context = ctx;
            Folder = ctx.Web.GetFolderByServerRelativeUrl(container.FolderRelativeUrl);
            var list = ctx.Web.Lists.GetById(new Guid(container.ListId));
            ctx.Load(Folder, f => f.ServerRelativeUrl);
            ctx.Load(list, l => l.EnableMinorVersions);
            ctx.ExecuteQuery();

            ServerRelativeUrl = Folder.ServerRelativeUrl;
            EnableMinorVersions = list.EnableMinorVersions;
        }

        public ClientContext Context { get; }

        public Folder Folder { get; }

        public string ServerRelativeUrl { get; }

        public bool EnableMinorVersions { get; }

        public File GetFile(string serverRelativeUrl) => Context.Web.GetFileByServerRelativeUrl(serverRelativeUrl);
    }
}
