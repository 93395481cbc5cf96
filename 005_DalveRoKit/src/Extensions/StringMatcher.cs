using System;
using System.Linq;

namespace DalveRo.Kit.Extensions
{
    /// <summary>
    /// Compares two strings under two switches: CaseSensitive selects the case-sensitive or the
    /// ignore-case helpers, and ExactMatch selects whole-string matching over containment.
    /// </summary>
    public sealed class StringMatcher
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
