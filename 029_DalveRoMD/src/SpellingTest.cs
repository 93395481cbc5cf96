using System.Text.RegularExpressions;

namespace DalveRo.MD
{
    /// <summary>
    /// The patterns the spell checker uses to pick words and to blank out what is not prose.
    /// </summary>
    public static class SpellingTest
    {
        /// <summary>Typographic apostrophes and quotes, read as a plain apostrophe.</summary>
        public static readonly Regex QuotesTest = new Regex("[\u2018\u2019\u201B\u2032]", RegexOptions.Compiled);
        public static readonly Regex UriTest = new Regex(@"\b(?:[a-zA-Z][a-zA-Z0-9+.-]*://|www\.|mailto:)[^\s<>()\[\]]+", RegexOptions.Compiled);
        /// <summary>The target of an inline link "](...)" or of a link definition "[x]: ...".</summary>
        public static readonly Regex MarkdownUriTest = new Regex(@"\]\([^)]*\)|^\s*\[[^\]]+\]:\s*\S+", RegexOptions.Compiled);
        public static readonly Regex MarkupTagTest = new Regex(@"</?[A-Za-z][^>]*>", RegexOptions.Compiled);
        /// <summary>An indented code line (four spaces or a tab) or a code fence.</summary>
        public static readonly Regex CodeBlockTest = new Regex(@"^( {4,}|\t)|^\s*(```|~~~)", RegexOptions.Compiled);
        public static readonly Regex InlineCodeTest = new Regex(@"`+[^`]*`+", RegexOptions.Compiled);
        public static readonly Regex SimpleWordTest = new Regex(@"[\w'-]+", RegexOptions.Compiled);
        public static readonly Regex WordDelimiterTest = new Regex(@"[^\w'-]+", RegexOptions.Compiled);
    }
}
