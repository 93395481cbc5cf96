/*
 * Renders an emphasis span's children in place without any wrapping element, so emphasised text
 * appears in the output as plain text.
 */
using System;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD.Dita.Handler.Inlines
{
    internal sealed class EmphasisInlineHandler : IHandler
    {
        public Type ObjectType => Types.EmphasisInline;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var emp = obj as EmphasisInline;
            if (emp == null)
            {
                return;
            }
            renderer.RenderChildren(emp);
        }
    }
}
