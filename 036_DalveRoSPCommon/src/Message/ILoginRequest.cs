/*
 * A login request pairing the connection details with a work package.
 */
using DalveRo.Library.Work;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface ILoginRequest
    {
        ConnectionInfo ConnectionInfo { get; }
        IWorkPackage WorkPackage { get; }
    }
}
