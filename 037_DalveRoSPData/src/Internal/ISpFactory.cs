using Microsoft.SharePoint.Client;

using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Data.Model;

namespace DalveRo.SP.Data.Internal
{
    /// <summary>
    /// Factory creating Node instances.
    /// </summary>
    internal interface ISpFactory
    {
        /// <summary>
        /// Create a ClientContext instance.
        /// </summary>
        /// <param name="connectionInfo">Connection information</param>
        /// <returns></returns>
        ClientContext CreateClientContext(ConnectionInfo connectionInfo);

        /// <summary>
        /// Create an IXId instance.
        /// </summary>
        /// <param name="list">SP list</param>
        /// <returns></returns>
        IXId CreateId(List list);

        /// <summary>
        /// Create a SP-NixSite-Node instance.
        /// </summary>
        /// <param name="rootWeb">SP root web</param>
        /// <returns></returns>
        IXNode CreateSpSite(Web rootWeb);

        /// <summary>
        /// Create a SP-NixWeb-Node instance.
        /// </summary>
        /// <param name="web">SP web</param>
        /// <returns></returns>
        IXNode CreateSpWeb(Web web);

        /// <summary>
        /// Create a SP-NixList-Node instance.
        /// </summary>
        /// <param name="list">SP list</param>
        /// <returns></returns>
        IXNode CreateSpList(List list);

        /// <summary>
        /// Create a SP-NixListItem-Node instance.
        /// </summary>
        /// <param name="item">SP item</param>
        /// <param name="fieldNames">Field names</param>
        /// <param name="converter">Lock status converter</param>
        /// <returns></returns>
        IXNode CreateSpListItem(ListItem item, System.Collections.Generic.IEnumerable<string> fieldNames, System.Func<string, ListItem, SpData, XLockStatus> converter);

        /// <summary>
        /// Create a SP-NixFile-Node instance.
        /// </summary>
        /// <param name="file">SP file</param>
        /// <param name="converter">Lock status converter</param>
        /// <returns></returns>
        IXNode CreateSpFile(File file, System.Func<string, ListItem, SpData, XLockStatus> converter);

        /// <summary>
        /// Create a collection of SP-NixWeb-Node instances.
        /// </summary>
        /// <param name="webs">SP web collection</param>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<IXNode> CreateSpWebs(System.Collections.Generic.IEnumerable<Web> webs);

        /// <summary>
        /// Create a collection of SP-NixList-Node instances.
        /// </summary>
        /// <param name="lists">SP list collection</param>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<IXNode> CreateSpLists(System.Collections.Generic.IEnumerable<List> lists);

        /// <summary>
        /// Create a collection of SP-NixListItem-Node instances.
        /// </summary>
        /// <param name="items">SP item collection</param>
        /// <param name="fieldNames">Field names</param>
        /// <param name="converter">Lock status converter</param>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<IXNode> CreateSpListItems(System.Collections.Generic.IEnumerable<ListItem> items, System.Collections.Generic.IEnumerable<string> fieldNames, System.Func<string, ListItem, SpData, XLockStatus> converter);

        /// <summary>
        /// Create a collection of SP-NixListItem-Node instances (debug).
        /// </summary>
        /// <param name="items">SP item collection</param>
        /// <param name="fieldNames">Field names</param>
        /// <param name="converter">Lock status converter</param>
        /// <param name="times">Count of items</param>
        /// <returns></returns>
        System.Collections.Generic.IEnumerable<IXNode> CreateSpListItems_Debug(System.Collections.Generic.IEnumerable<ListItem> items, System.Collections.Generic.IEnumerable<string> fieldNames, System.Func<string, ListItem, SpData, XLockStatus> converter, int times);

        /// <summary>
        /// Create an ISpRecycleBin instance.
        /// </summary>
        /// <param name="relativeWebUrl">Relative URL of SP web</param>
        /// <param name="rbiColl">Recycled item collection</param>
        /// <returns></returns>
        ISpRecycleBin CreateSpRecycleBin(string relativeWebUrl, RecycleBinItemCollection rbiColl);
    }
}
