using System.Text.RegularExpressions;

namespace DalveRo.Kit.Search
{
    /// <summary>
    /// The pattern a search handler finds and replaces with.
    /// </summary>
    public sealed class RegexPattern
    {
        public RegexPattern(Regex regex)
        {
            this.Regex = regex;
        }

        public Regex Regex { get; }
    }
}
