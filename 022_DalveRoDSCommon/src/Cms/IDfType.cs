/*
 * Pairs an object type name with its display label.
 */
namespace DalveRo.DS.Common.Cms
{
    public interface IDfType
    {
        string Name { get; }
        string Label { get; }
    }
}
