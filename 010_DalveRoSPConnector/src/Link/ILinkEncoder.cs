/*
 * One link form: creating ids and link values, detecting its own ids, and expanding them into
 * locators.
 */
namespace DalveRo.SP.Connector.Link
{
    public interface ILinkEncoder
    {
        string ToResourceId(string resourceId, string documentResourceId);

        string ToLinkValue(string path, string siteLocation);

        bool Recognize(string resourceId);

        string ToResourceLocator(string resourceId, string siteLocation);
    }
}
