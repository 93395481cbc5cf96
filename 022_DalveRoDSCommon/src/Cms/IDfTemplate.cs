/*
 * Describes a template by object id, name, object type, content type and category.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface IDfTemplate
    {
        string ObjectId { get; }
        string Name { get; }
        string ObjectType { get; }
        string ContentType { get; }
        string Category { get; }
    }
}
