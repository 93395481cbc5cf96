/*
 * Looks up strings by key through an indexer; Emplace and Emplace2 take one or two extra strings
 * with the key.
 */
namespace DalveRo.Kit
{
    public interface INls
    {
        string this[string key] { get; }

        string Emplace( string key, string s1 );

        string Emplace2( string key, string s1, string s2 );

        string MenuName( string key );

        object Create( string prefix, params string[] keys );

        object CreateBundle( params string[] prefixes );
    }
}
