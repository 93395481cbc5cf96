/*
 * Builds link values from server-relative URLs and reports which link values it handles.
 */
using DalveRo.SPO.Domain.Cms;

namespace DalveRo.SPO.Domain.Link
{
    public interface ILinkEncoder
    {
        string ToLinkValue(string serverRelativeUrl, CmsSite site, string parentServerUrl = null);

        bool CanHandle(string linkValue);
    }
}
