/*
 * Adds a name, description and primary icon key to the container view data contract.
 */
using DalveRo.Library.X;
using DalveRo.SP.Common.Service;

namespace DalveRo.SP.Common.ViewData
{
    public interface IPseudoContainerViewData : IXContainerViewData, IXViewData
    {
        string Name { get; }
        string Description { get; }
        ImageKey PrimaryIconKey { get; }
    }
}
