using System;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD.Dita.Handler.Inlines
{
    internal sealed class HtmlEntityInlineHandler : IHandler
    {
        public Type ObjectType => Types.HtmlEntityInline;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var entity = obj as HtmlEntityInline;
            if (entity == null)
            {
                return;
            }
            // The entity is written in decoded form and escaped again, so '<' coming from &lt;
            // stays text in the XML.
            writer.WriteEscape(entity.Transcoded.ToString());
        }
    }
}
