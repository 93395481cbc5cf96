/*
 * Declares the public read side of the site model: view data for the site, a node or a container,
 * list id and version lookups, and node resolution by head id or id path, singly or in batches,
 * plus resetting containers by path.
 */
using System.Collections.Generic;
using DalveRo.Library.Packet;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Site
{
    public interface ISiteManager
    {
        IXViewData QuerySiteViewData();

        IXViewData QueryNodeViewData(IXId xid);

        XViewDataPacket QueryContainerViewData(IXId xid);

        IXId QueryListId(IXIdPath xIdPath);

        VersionData QueryVersionData(IEnumerable<IXIdPath> xIdPath);

        IXNode FindNodeByHeadId(IXId xid);

        IEnumerable<IXNode> FindNodesByHeadId(IEnumerable<IXId> xIds);

        IXNode FindNodeByIdPath(IXIdPath xIdPath);

        IEnumerable<IXNode> FindNodesByIdPath(IEnumerable<IXIdPath> xIdPath);

        IEnumerable<IXNode> ResetContainersByPath(IEnumerable<string> paths);
    }
}
