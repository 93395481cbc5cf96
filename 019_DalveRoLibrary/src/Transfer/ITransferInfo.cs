/*
 * Describes a transfer as the folders and files it covers plus the location they go to.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;

namespace DalveRo.Library.Transfer
{
    public interface ITransferInfo
    {
        IEnumerable<PathItem> FolderItems { get; }
        IEnumerable<IFileTransferItem> FileItems { get; }
        string ToLocation { get; }
    }
}
