using System.Text.RegularExpressions;

namespace DalveRo.MD
{
    public static class Cleanup
    {
        /// <summary>A "---" block at the very start of the text, up to its closing "---" or "..." line.</summary>
        private static readonly Regex sYamlFrontMatter =
            new Regex(@"\A---[ \t]*\r?\n.*?\r?\n(---|\.\.\.)[ \t]*(\r?\n|\z)", RegexOptions.Singleline);

        public static string RemoveYamlFrontMatter(string markdown) =>
            markdown == null ? null : sYamlFrontMatter.Replace(markdown, string.Empty, 1);
    }
}
