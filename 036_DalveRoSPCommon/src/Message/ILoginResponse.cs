/*
 * A login result that carries the connection details, the root web node and the relative web URLs,
 * on top of the shared response, initialization and error contracts.
 */
using System.Collections.Generic;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Common.Message
{
    public interface ILoginResponse : IActionResponse, IInitializable, IErrorAware
    {
        ConnectionInfo ConnectionInfo { get; }
        IXNode RootWeb { get; }
        IEnumerable<string> RelativeWebUrls { get; }
    }
}
