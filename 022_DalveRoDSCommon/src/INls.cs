/*
 * Returns strings by key, fills one or two extra strings into a keyed string, and gives menu
 * names.
 */
namespace DalveRo.DS.Common
{
    public interface INls
    {
        string this[string key] { get; }
        string Emplace(string key, string s1);
        string Emplace2(string key, string s1, string s2);
        string MenuName(string key);
    }
}
