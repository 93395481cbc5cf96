/*
 * Collects file transfer items one at a time or in bulk, and hands them back through TakeItems.
 */
using System.Collections.Generic;

namespace DalveRo.Library.Transfer
{
    public interface IFileTransferItemCollection
    {
        void Add(IFileTransferItem item);
        void AddRange(IEnumerable<IFileTransferItem> items);
        IEnumerable<IFileTransferItem> TakeItems();
    }
}
