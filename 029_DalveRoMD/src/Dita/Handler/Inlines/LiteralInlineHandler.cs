using Markdig.Syntax.Inlines;
using System;
using DalveRo.MD.Dita.Model;


namespace DalveRo.MD.Dita.Handler.Inlines {

    /// <summary>
    /// A handler for a <see cref="LiteralInline"/>
    /// </summary>
    sealed class LiteralInlineHandler : IHandler
    {
        /// <summary>
        /// Gets the type of the object the rendered can write.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public Type ObjectType => Types.LiteralInline;

        /// <summary>
        /// Renders the specified <see cref="LiteralInline" /> object.
        /// </summary>
        /// <param name="renderer"></param>
        /// <param name="options"></param>
        /// <param name="context"></param>
        /// <param name="writer"></param>
        /// <param name="obj">The object to render.</param>
        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, Markdig.Syntax.IMarkdownObject obj)
        {
            var literal = obj as LiteralInline;
            if (literal == null)
            {
                return;
            }

            // The literal content is written escaped, unlike the raw HTML path.
            writer.WriteEscape(ref literal.Content);
        }
    }
}
