using System;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;

namespace DalveRo.MD.Dita.Handler
{
    internal sealed class ParagraphBlockHandler : IHandler
    {
        public Type ObjectType => Types.ParagraphBlock;

        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, IMarkdownObject obj)
        {
            var para = obj as ParagraphBlock;
            if (para == null)
            {
                return;
            }

            if (_Skip(context, obj))
            {
                return;
            }

            _Write(renderer, context, writer, para);
        }

        /// <summary>
        /// The paragraph already written as shortdesc is skipped exactly once. The marker is
        /// cleared so that it cannot match again.
        /// </summary>
        private static bool _Skip(IRenderContext context, IMarkdownObject obj)
        {
            if (obj == context.ShortDescParagraph)
            {
                context.ShortDescParagraph = null;
                return true;
            }
            return false;
        }


        private static void _Write(IRenderer renderer, IRenderContext context, IWriter writer, ParagraphBlock para)
        {
            if (_HasSingleImage(para))
            {
                renderer.RenderChildren(para);
            }
            else
            {
                renderer.Render(para, Constants.TOPIC_P, null);
            }
        }

        /// <summary>
        /// A paragraph made of exactly one image is rendered without a p wrapper. Text around the
        /// image, or a second image, keeps the wrapper.
        /// </summary>
        private static bool _HasSingleImage(ParagraphBlock para) => (para.Inline as LinkInline)?.IsImage == true && para.Inline.NextSibling == null;

    }
}
