/*
 * Renders the Markdown document root. When more than one level-1 heading sits directly under the
 * document, the rendered children are wrapped in one <dita> element so the output keeps a single
 * root element. Otherwise the children are rendered with no wrapper.
 */
using System;
using Markdig.Syntax;

namespace DalveRo.MD.Dita.Handler
{
    internal sealed class DocumentHandler : IHandler
    {
        public Type ObjectType => Types.MarkdownDocument;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var doc = obj as MarkdownDocument;
            if (doc == null)
            {
                return;
            }

            // Only direct children of the document are counted, so level-1 headings nested inside
            // other blocks do not trigger the wrapper.
            var hasMultipleToplevelHeaders = _HasMultipleTopLevelHeaders(doc);
            if (hasMultipleToplevelHeaders)
            {
                writer.StartElement("dita", Attributes.Empty);
            }
            renderer.RenderChildren(doc);
            if (hasMultipleToplevelHeaders)
            {
                writer.EndElement();
            }
        }

        private bool _HasMultipleTopLevelHeaders(MarkdownDocument doc)
        {
            int topHeaderCount = 0;
            for (int i = 0; i < doc.Count; i++)
            {
                var header = doc[i] as HeadingBlock;
                if (header?.Level == 1)
                {
                    // Scanning stops at the second level-1 heading; e.g. top-level headings of
                    // levels 1, 2, 1 return true at the third block.
                    if (++topHeaderCount > 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
