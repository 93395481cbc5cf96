/*
 * Names a content format and gives its description.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface IDfFormat
    {
        string Name { get; }
        string Description { get; }
    }
}
