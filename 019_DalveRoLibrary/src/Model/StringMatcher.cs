using DalveRo.Library.Extension;

namespace DalveRo.Library.Model
{
    /// <summary>
    /// Matches the whole source or any part of it, with or without case; the default finds the
    /// target anywhere in the source, ignoring case.
    /// </summary>
    public sealed class StringMatcher : IStringMatcher
    {
        public bool CaseSensitive { get; set; }
        public bool ExactMatch { get; set; }
        public bool UseWildCard { get; set; }

        public bool Match(string source, string target)
        {
            if (CaseSensitive)
            {
                return ExactMatch ? source.Match(target) : source.Contains(target);
            }
            return ExactMatch ? source.MatchIgnoreCase(target) : source.ContainsIgnoreCase(target);
        }
    }
}
