/*
 * Describes an XML application by name, title, subject and DTD public and system ids.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface IDfXmlApp
    {
        string Name { get; }
        string Title { get; }
        string Subject { get; }
        string PublicId { get; }
        string SystemId { get; }
    }
}
