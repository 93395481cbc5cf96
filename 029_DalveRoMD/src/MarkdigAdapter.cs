/*
 * Maps Markdig syntax objects to the program's MarkdownName values through an extension method
 * that tests the object's runtime type in a fixed order and returns on the first match. Emphasis
 * inlines go to a private overload that chooses a name from the delimiter character and how many
 * delimiters were used. Objects matching none of the tested types map to MarkdownName.Unknown.
 */
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Markdig.Extensions.TaskLists;
using Markdig.Extensions.Yaml;
using Markdig.Extensions.CustomContainers;

namespace DalveRo.MD
{
    static class MarkdigAdapter
    {
        /// <summary>
        /// Checks run from top to bottom, so a derived type must be tested before its base.
        /// FencedCodeBlock derives from CodeBlock in Markdig, so if the CodeBlock test came first,
        /// fenced code would be reported as IndentedCode.
        /// </summary>
        public static MarkdownName Name(this MarkdownObject obj)
        {
            var name = MarkdownName.Unknown;
            if (obj is MarkdownDocument)                { return MarkdownName.Document; }
            if (obj is QuoteBlock)                      { return MarkdownName.BlockQuote; }
            if (obj is ListBlock)                       { return MarkdownName.List; }
            if (obj is ListItemBlock)                   { return MarkdownName.ListItem; }
            if (obj is FencedCodeBlock)                 { return MarkdownName.FencedCode; }
            if (obj is YamlFrontMatterBlock)            { return MarkdownName.YamlFrontMatter; }  // a CodeBlock too
            if (obj is CodeBlock)                       { return MarkdownName.IndentedCode; }
            if (obj is HtmlBlock)                       { return MarkdownName.HtmlBlock; }
            if (obj is ParagraphBlock)                  { return MarkdownName.Paragraph; }
            // A HeaderChar left at its default zero value is taken as a Setext heading; any other
            // character marks an ATX heading.
            if (obj is HeadingBlock)                    { return (obj as HeadingBlock).HeaderChar == default ? 
                                                                MarkdownName.SetextHeading : MarkdownName.AtxHeading; }
            if (obj is ThematicBreakBlock)              { return MarkdownName.ThematicBreak; }
            if (obj is LinkReferenceDefinition)         { return MarkdownName.ReferenceDefinition; }
            if (obj is LiteralInline)                   { return MarkdownName.String; }
            // Hard breaks (IsHard true) become LineBreak; all other line breaks become SoftBreak.
            if (obj is LineBreakInline)                 { return (obj as LineBreakInline).IsHard ? 
                                                                MarkdownName.LineBreak : MarkdownName.SoftBreak; }
            if (obj is CodeInline)                      { return MarkdownName.Code; }
            if (obj is HtmlInline)                      { return MarkdownName.RawHtml; }
            if (obj is EmphasisInline)                  { return (obj as EmphasisInline).Name(); }
            // LinkInline covers both links and images, and IsImage picks between them.
            if (obj is LinkInline)                      { return (obj as LinkInline).IsImage ? 
                                                                MarkdownName.Image : MarkdownName.Link; }
            if (obj is TaskList)                        { return MarkdownName.TaskList; }
            if (obj is LinkReferenceDefinitionGroup)    { return MarkdownName.LinkRefDefGroup; }
            if (obj is CustomContainer)                 { return MarkdownName.CustomContainer; }
            if (obj is AutolinkInline)                  { return MarkdownName.AutoLink; }
            return name;
        }

        /// <summary>
        /// Picks a name from the delimiter and its count, and any combination without a case falls
        /// through to Emphasis. Examples: '**' and '__' give Strong; '*' and '***' give Emphasis;
        /// '~' gives Subscript and '~~' Strikethrough; '^^' and a single '+' fall through to
        /// Emphasis.
        /// </summary>
        private static MarkdownName Name(this EmphasisInline emph)
        {
            var delimiter = emph.DelimiterChar;
            var delimiterCount = emph.DelimiterCount;
            switch (delimiter)
            {
                case '*':
                    switch (delimiterCount)
                    {
                        case 2: return MarkdownName.Strong;
                        default: return MarkdownName.Emphasis;
                    }
                case '_':
                    switch (delimiterCount)
                    {
                        case 2: return MarkdownName.Strong;
                        default: return MarkdownName.Emphasis;
                    }
                case '+':
                    switch (delimiterCount)
                    {
                        case 2: return MarkdownName.Insertion;
                    }
                    break;
                case '~':
                    switch (delimiterCount)
                    {
                        case 2: return MarkdownName.Strikethrough;
                        case 1: return MarkdownName.Subscript;
                    }
                    break;
                case '^':
                    switch (delimiterCount)
                    {
                        case 1: return MarkdownName.Superscript;
                    }
                    break;
                case '=':
                    switch (delimiterCount)
                    {
                        case 2: return MarkdownName.MarkedText;
                    }
                    break;
            }

            // Reached by '+', '~', '^' and '=' with a count that has no case, and by any other
            // delimiter character.
            return MarkdownName.Emphasis;
        }
    }
}
