/*
 * A settable request that names a list by relative URL, with a work package.
 */
using DalveRo.Library.Work;

namespace DalveRo.SP.Common.Message
{
    public interface IQueryListRequest
    {
        string ListRelativeUrl { get; set; }
        IWorkPackage WorkPackage { get; set; }
    }
}
