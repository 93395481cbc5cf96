/*
 * Turns a CMS base and a relative path into link, URL or absolute URL strings.
 */
namespace DalveRo.SPO.Domain.Link
{
    public interface ILinkConverter
    {
        string ToLinkValue(string cmsBase, string relPath);

        string ToUrlValue(string cmsBase, string relPath);

        string ToAbsUrlValue(string cmsBase, string relPath);
    }
}
