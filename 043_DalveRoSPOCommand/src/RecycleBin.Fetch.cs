using System.Collections.Generic;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.Command {

    internal sealed partial class RecycleBin {

        /// <summary>
        /// Lists the files and folders the session's user deleted from the web. The context is
        /// left open: each item restores or deletes through it, and closes it when disposed.
        /// </summary>
        private void _Fetch(ISession session, List<IRecycledItem> items) {

            var spCtx = SpService.CreateContext(session);
            var bin = spCtx.Web.RecycleBin;
            spCtx.Load(bin, b => b.Include(
                i => i.Id, i => i.Title, i => i.ItemType, i => i.LeafName, i => i.DirName, i => i.DeletedDate,
                i => i.DeletedBy.Title, i => i.DeletedBy.LoginName, i => i.Author.Title));
            spCtx.ExecuteQuery();
            items.AddRange(_CreateData(bin, session.User));
        }
    }
}
