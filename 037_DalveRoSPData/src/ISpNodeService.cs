/*
 * Declares a lookup of the VersionInfo for an IXNode.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data
{
    public interface ISpNodeService
    {
        VersionInfo QueryVersion(IXNode node);
    }
}
