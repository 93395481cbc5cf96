using Microsoft.SharePoint.Client;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.SharePoint
{
    /// <summary>
    /// Opens SharePoint client contexts for sessions; the caller disposes each context.
    /// </summary>
    public interface IService
    {
        ClientContext CreateContext(ISession session);
    }
}
