/*
 * Writes a raw HTML block into the DITA output according to its kind. Document type declarations
 * are dropped, and CDATA, comments and processing instructions are copied unchanged. Any other
 * HTML goes through WriteHtmlDita, which converts or embeds it.
 */
using System;
using Markdig.Syntax;

namespace DalveRo.MD.Dita.Handler
{
    internal sealed class HtmlBlockHandler : IHandler
    {
        public Type ObjectType => Types.HtmlBlock;
        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var htmlBlock = obj as HtmlBlock;
            if (htmlBlock == null)
            {
                return;
            }

            var lines = htmlBlock.Lines.ToString();
            switch (htmlBlock.Type)
            {
                case HtmlBlockType.DocumentType:
                    {
                        return;
                    }
                case HtmlBlockType.CData:
                case HtmlBlockType.Comment:
                case HtmlBlockType.ProcessingInstruction:
                    {
                        // These three forms are XML constructs too, so they are written verbatim
                        // without escaping.
                        writer.Write(lines);
                        return;
                    }
                default:
                    {
                        writer.WriteHtmlDita(lines);
                        return;
                    }
            }
        }
    }
}
