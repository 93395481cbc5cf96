/*
 * Literal Markdown markup strings, kept as public static fields rather than constants, so any
 * caller can read them and also reassign them. Strong emphasis and emphasis each have a second
 * spelling with underscores.
 */
using System;

namespace DalveRo.MD
{
    public static class MarkdownDelimiter
    {
        public static string Empty = "";

        public static string StrongEmphasis = "**";
        public static string StrongEmphasis2 = "__";
        public static string Emphasis = "*";
        public static string Emphasis2 = "_";

        public static string Insertion = "++";

        public static string Strikethrough = "~~";

        public static string CodeSpan = "`";

        public static string SuperScript = "^";

        public static string SubScript = "~";

        public static string MarkedText = "==";

        /// <summary>
        /// Heading prefixes repeat '#' once per level, from one for H1 to six for H6.
        /// </summary>
        public static string H1 = "#";

        public static string H2 = "##";

        public static string H3 = "###";

        public static string H4 = "####";

        public static string H5 = "#####";

        public static string H6 = "######";

        public static string BlockQuote = ">";

        public static string HorizontalRule = "------";

        /// <summary>
        /// Two trailing spaces followed by the platform newline form a hard line break.
        /// </summary>
        public static string LineBreak = "  " + Environment.NewLine;

        public static string CodeBlock = "```";

        public static string BulletMarker = "-";

        public static string NumberMarker = "1.";

        /// <summary>
        /// The task marker is the bullet marker followed by an unchecked box.
        /// </summary>
        public static string TaskMarker = "- [ ]";

        public static string ListIndent = "    ";
    }
}
