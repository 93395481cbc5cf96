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
            // The entity is written in decoded form, so characters such as '<' coming from &lt;
            // are not escaped again here.
            writer.Write(entity.Transcoded.ToString());
        }
    }
}
