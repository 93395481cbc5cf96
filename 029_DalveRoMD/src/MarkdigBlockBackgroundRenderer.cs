/*
 * Paints full-width background bands behind visual lines of an AvalonEdit view that overlap code,
 * heading, HTML and quote blocks of the last parsed document. Update supplies that document and
 * OnThemeChanged rebuilds the per-kind brushes. Draw does nothing until Update has given a
 * non-null document, and a kind with no brush is skipped.
 */
using Markdig.Syntax;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;

namespace DalveRo.MD
{
    public class MarkdigBlockBackgroundRenderer : IBackgroundRenderer
    {
        /// <summary>
        /// Block kinds that get a band; other kinds are walked but not painted.
        /// </summary>
        private readonly MarkdownName[] fBlockNames = new[]
        {
            MarkdownName.FencedCode, MarkdownName.IndentedCode, MarkdownName.AtxHeading, MarkdownName.SetextHeading,
            MarkdownName.HtmlBlock, MarkdownName.BlockQuote
        };
        private readonly Dictionary<MarkdownName, Brush> fBrushes = new Dictionary<MarkdownName, Brush>();
        private MarkdigDoc fDoc;

        public KnownLayer Layer
        {
            get
            {
                return KnownLayer.Background;
            }
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (fDoc == null)
                return;
            foreach (var visualLine in textView.VisualLines)
            {
                // Only the first rectangle of the line is used, for its Top.
                var rect =
                    BackgroundGeometryBuilder.GetRectsFromVisualSegment(textView, visualLine, 0, 1000).FirstOrDefault();
                if (rect == default(Rect)) // no visual pos yet
                    continue;
                foreach (var block in fDoc.DescendantBlocks())
                {
                    var blockStart = block.Span.Start;
                    var blockEnd = block.Span.End;
                    var blockLen = block.Span.Length;
                    // Blocks ending at or before the line start are skipped. The scan relies on
                    // blocks arriving in start order: the first block starting past the line's
                    // last document line ends it.
                    if (blockEnd <= visualLine.StartOffset)
                        continue;
                    if (blockStart > visualLine.LastDocumentLine.EndOffset)
                        break;
                    // For indented code, the text from the line start to the block end is checked.
                    // If it would run past the document end or is only whitespace, the break ends
                    // the block scan for this line, so no later block paints it either. For
                    // example, a line starting at 100 with the block ending at 103 over "   " gets
                    // no band.
                    if (MarkdigAdapter.Name(block) == MarkdownName.IndentedCode)
                    {
                        int offset = blockEnd - visualLine.StartOffset;
                        if (visualLine.StartOffset + offset > textView.Document.TextLength)
                            break;
                        if (string.IsNullOrWhiteSpace(textView.Document.GetText(visualLine.StartOffset, offset)))
                            break;
                    }
                    Brush brush;
                    if (fBlockNames.Any(name => name == MarkdigAdapter.Name(block)))
                    {
                        if (fBrushes.TryGetValue(MarkdigAdapter.Name(block), out brush) && brush != null)
                        {
                            // Every matching block paints the same line-height rectangle, so a
                            // line inside nested matching blocks gets overlapping bands drawn in
                            // turn.
                            drawingContext.DrawRectangle(brush, null, new Rect(0, rect.Top, textView.ActualWidth,
                                visualLine.Height));
                        }
                    }
                }
            }
        }

        public void Update(MarkdigDoc doc)
        {
            fDoc = doc;
        }

        public void OnThemeChanged(Theme theme)
        {
            fBrushes.Clear();
            // Fenced code, indented code and HTML blocks share one brush, and both heading styles
            // share another.
            var codeBrush = VisualProvider.ConvertBrush(theme.HighlightBlockCode.Background);
            fBrushes[MarkdownName.FencedCode] = codeBrush;
            fBrushes[MarkdownName.IndentedCode] = codeBrush;
            fBrushes[MarkdownName.HtmlBlock] = codeBrush;
            var headingBrush = VisualProvider.ConvertBrush(theme.HighlightHeading.Background);
            fBrushes[MarkdownName.AtxHeading] = headingBrush;
            fBrushes[MarkdownName.SetextHeading] = headingBrush;
            fBrushes[MarkdownName.BlockQuote] = VisualProvider.ConvertBrush(theme.HighlightBlockQuote.Background);
        }
    }
}
