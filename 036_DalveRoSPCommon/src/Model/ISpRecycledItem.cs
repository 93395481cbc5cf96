/*
 * Read-only details of one recycled item: its ids, names and parent URL, who deleted and created
 * it, when it was deleted, whether it is a container, and its size.
 */
using System;

namespace DalveRo.SP.Common.Model
{
    public interface ISpRecycledItem
    {
        Guid HeadId { get; } 
        string Name { get; }
        string Title { get; }
        string ParentContainerUrl { get; }
        string DeletedBy { get; }
        DateTime DeletedDate { get; }
        string CreatedBy { get; }
        bool IsContainer { get; }
        long Size { get; }
    }
}
