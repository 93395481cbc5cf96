/*
 * Describes one recycled entry with read-only details plus Restore, Delete, Execute and Dispose;
 * Dispose is a plain member, as the interface doesn't extend IDisposable.
 */
using DalveRo.SPO.Domain.Cms;
using System;

namespace DalveRo.SPO.Domain.RecycleBin
{
    public interface IRecycledItem
    {
        string ChronicleId { get; }
        string Name { get; }
        CmsType BaseType { get; }
        string Format { get; }
        DateTime DateDeleted { get; }
        string DeletedBy { get; }
        string CreatedBy { get; }
        string ContainerPath { get; }
        void Restore();
        void Delete();
        void Execute();
        void Dispose();
    }
}
