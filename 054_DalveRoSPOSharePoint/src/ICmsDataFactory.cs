using System.Collections.Generic;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// Turns loaded SharePoint files, folders and recycle-bin items into domain data.
    /// </summary>
    public interface ICmsDataFactory
    {
        ICmsData Create(List list, File file, IEnumerable<string> fields);

        ICmsData Create(List list, Folder folder, IEnumerable<string> fields);

        IRecycledItem Create(RecycleBinItem item);
    }
}
