/*
 * Four search modes with explicit values 0 to 3, which stay fixed when cast to int.
 */
namespace DalveRo.Kit.Search
{
    public enum SearchMode
    {
        Normal = 0,
        Wildcard = 1,
        RegEx = 2,
        Custom = 3
    }
}
