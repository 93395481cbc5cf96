/*
 * Compares two strings, with settable options for case, whole-string matching and wildcards.
 */
namespace DalveRo.Library.Model
{
    public interface IStringMatcher
    {
        bool CaseSensitive { get; set; }
        bool ExactMatch { get; set; }
        bool UseWildCard { get; set; }

        bool Match(string source, string target);
    }
}
