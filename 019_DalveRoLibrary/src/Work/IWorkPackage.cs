/*
 * Carries the cancellation token that belongs to one piece of work.
 */
using System.Threading;

namespace DalveRo.Library.Work
{
    public interface IWorkPackage
    {
        CancellationToken Token { get; }
    }
}
