/*
 * A read-only fetch request that bundles an item id and Guid, a task kind, a work package, a
 * profile name and a source object.
 */
using DalveRo.Library.Work;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface IFetchRequest
    {
        IXId Id { get; }
        System.Guid Guid { get; }
        TaskKey TaskKey { get; }
        IWorkPackage WorkPackage { get; }
        string ProfileName { get; }
        object Source { get; }
    }
}
