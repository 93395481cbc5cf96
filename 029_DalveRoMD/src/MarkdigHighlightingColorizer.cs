/*
 * Paints Markdown syntax in an AvalonEdit view from the most recent parse. For each line,
 * ColorizeLine walks every object of the document given to Update and keeps those whose span
 * touches the line. For each of these it looks up a style factory by the object's MarkdownName in
 * Highlighter's block or inline table and applies it to the part of the line the object covers,
 * skipping the indentation. Nothing is painted until Update and OnThemeChanged have supplied both
 * a document and a theme. The same document also serves the range queries forwarded at the end.
 */
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Markdig.Extensions.TaskLists;

namespace DalveRo.MD
{
    public class MarkdigHighlightingColorizer : DocumentColorizingTransformer
    {
        MarkdigDoc fDoc;
        Theme fTheme;

        #region Public
        public void Update(MarkdigDoc doc)
        {
            fDoc = doc;
        }

        public void OnThemeChanged(Theme theme)
        {
            fTheme = theme;
        }
        #endregion

        protected override void ColorizeLine(DocumentLine line)
        {
            if (fDoc == null) { return; }
            var theme = fTheme;
            if (theme == null) { return; }

            int lineBeg = line.Offset;
            int lineEnd = line.EndOffset;
            // Leading whitespace is counted so that ApplyLinePart can keep styles off the
            // indentation.
            int leadingSpaces = CurrentContext.GetText(lineBeg, lineEnd - lineBeg).Text.TakeWhile(char.IsWhiteSpace).Count();
            
            foreach (var obj in fDoc.Descendants())
            {
                var beg = obj.Span.Start;
                var end = obj.Span.End;
                var length = obj.Span.Length;
                // Span.End is inclusive, so an object ending exactly at lineBeg still counts as
                // touching the line.
                if (beg > lineEnd || end < lineBeg)
                {
                    continue;
                }

                if (obj is Block block)
                {
                    if (Highlighter.BlockHighlighter.TryGetValue(obj.Name(), out var makeBlockStyle))
                    {
                        var magnify = Magnify(block);
                        var matchLength = length;
                        // The list item contains other block
                        if (obj is ListItemBlock listItem)
                        {
                            // Only the list marker is styled, because the length runs from the
                            // item start to its first child. For '- foo' with the paragraph at
                            // offset 2, two characters are styled; an empty item keeps length 0
                            // and gets no style.
                            int firstChildLen = 0;     // First char
                            if (listItem.Count() > 0)
                            {
                                firstChildLen = listItem[0].Span.Start - listItem.Span.Start;
                            }
                            matchLength = System.Math.Min(matchLength, firstChildLen);
                        }
                        ApplyLinePart(makeBlockStyle(theme), beg, matchLength, lineBeg, lineEnd, leadingSpaces, magnify);
                    }
                }
                else
                {
                    var inline = obj as Inline;
                    if (Highlighter.InlineHighlighter.TryGetValue(obj.Name(), out var makeInlineStyle))
                    {
                        var matchLength = length;
                        // For links and images, the label and the first child's span get the
                        // LinkLabel style. The first child is styled separately only when its
                        // span, compared through its string form, differs from the label span. The
                        // link's own style then covers just the URL when there is one, otherwise
                        // the whole link.
                        if (obj.Name() == MarkdownName.Link || obj.Name() == MarkdownName.Image)
                        {
                            var link = obj as LinkInline;
                            var urlSpan = (obj as LinkInline).FirstChild?.Span;
                            var labelSpan = link.LabelSpan;
                            if (!labelSpan.IsEmpty)
                            {
                                Highlighter.InlineHighlighter.TryGetValue(MarkdownName.LinkLabel, out var style);

                                if (urlSpan != null && urlSpan.ToString() != labelSpan.ToString())
                                {
                                    var urlBeg = urlSpan.Value.Start;
                                    var len = urlSpan.Value.Length;
                                    ApplyLinePart(style(theme), urlBeg, len, lineBeg, lineEnd, leadingSpaces, double.NaN);
                                }

                                var labelBeg = labelSpan.Start;
                                var labelLength = labelSpan.Length;
                                ApplyLinePart(style(theme), labelBeg, labelLength, lineBeg, lineEnd, leadingSpaces, double.NaN);
                            }

                            var span = link.UrlSpan;
                            if (!span.IsEmpty)
                            {
                                beg = span.Start;
                                matchLength = span.Length;
                            }
                        }
                        ApplyLinePart(makeInlineStyle(theme), beg, matchLength, lineBeg, lineEnd, leadingSpaces, double.NaN);
                    }
                }
            }
        }

        /// <summary>
        /// Clips the source range [sourceStart, sourceStart + sourceLength) to the line after its
        /// indentation. For example, a line from 100 to 120 with 4 leading spaces and a range at 90
        /// of length 20 is painted from 104 to 110. An empty intersection paints nothing.
        /// </summary>
        private void ApplyLinePart(Highlight highlight, int sourceStart, int sourceLength, int lineStart, int lineEnd, int leadingSpaces, double magnify)
        {
            // The line start including space
            int adjustBeg = System.Math.Max(sourceStart, lineStart + leadingSpaces);
            int adjustEnd = System.Math.Min(lineEnd, sourceStart + sourceLength);
            if (adjustBeg<adjustEnd)
            {
                ChangeLinePart(adjustBeg, adjustEnd, element => ApplyHighlight(element, highlight, magnify));
            }
        }

        static void ApplyHighlight(VisualLineElement element, Highlight highlight, double magnify)
        {
            highlight.Style(element.TextRunProperties, magnify);
        }

        /// <summary>
        /// Heading levels 1 to 4 take their height from the theme's heading styles. Other levels
        /// and non-heading blocks get NaN, which is also what inlines always receive.
        /// </summary>
        private double Magnify(Block block)
        {
            var head = block as HeadingBlock;
            if (head == null) { return double.NaN; }
            
            switch (head.Level)
            {
                case 1: return fTheme.Heading1Style.Height;
                case 2: return fTheme.Heading2Style.Height;
                case 3: return fTheme.Heading3Style.Height;
                case 4: return fTheme.Heading4Style.Height;
                default: return double.NaN;
            }
        }

        #region Public
        /// <summary>
        /// Both queries pass the line's bounds to the document and return an empty result before
        /// any document is set.
        /// </summary>
        public RangeContext QueryRangeContext(DocumentLine line, int begOffset, int endOffset)
        {
            if (fDoc==null) { return new RangeContext(); }
            return fDoc.QueryRangeContext(line.Offset, line.EndOffset, begOffset, endOffset);
        }

        public RangeContent QueryRangeContent(DocumentLine line, int begOffset, int endOffset)
        {
            if (fDoc == null) { return new RangeContent(); }
            return fDoc.QueryRangeContent(line.Offset, line.EndOffset, begOffset, endOffset);
        }
        #endregion
    }
}
