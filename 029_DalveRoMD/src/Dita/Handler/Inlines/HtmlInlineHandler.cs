/*
 * Turns a raw inline HTML node into output. A self-closing tag is kept as is. Otherwise _Html
 * walks the following siblings, joining HTML, entity and literal text up to the matching closing
 * tag, and records that tag in the context's HtmlInlineEnd. With UseHtml2Dita the joined text goes
 * to WriteHtmlDita; otherwise only the opening tag is written as CDATA.
 */
using Markdig.Syntax.Inlines;
using System;
using System.Text;

namespace DalveRo.MD.Dita.Handler.Inlines {

    /// <summary>
    /// A handler for a <see cref="HtmlInline"/>
    /// </summary>
    sealed class HtmlInlineHandler : IHandler
    {
        /// <summary>
        /// Gets the type of the object the rendered can write.
        /// </summary>
        /// <value>
        /// The type of the object.
        /// </value>
        public Type ObjectType => Types.HtmlInline;

        /// <summary>
        /// Renders the specified <see cref="HtmlInline" /> object.
        /// </summary>
        /// <param name="renderer"></param>
        /// <param name="options"></param>
        /// <param name="context"></param>
        /// <param name="writer"></param>
        /// <param name="obj">The object to render.</param>
        public void Write(IRenderer renderer, RenderOptions options, IRenderContext context, IWriter writer, Markdig.Syntax.IMarkdownObject obj)
        {
            var html = obj as HtmlInline;
            if (html == null) { return; }

            var res = string.Empty;
            var tag = html.Tag;
            // A tag such as <br/> has no closing partner, so no sibling scan is needed.
            if (tag.EndsWith("/>"))
            {
                // 自闭合的Tag
                res = tag;
            }
            else
            {
                res = _Html(context, html, tag);
            }
            if (options.UseHtml2Dita)
            {
                writer.WriteHtmlDita(res);
            }
            else
            {
                // Writes tag rather than res, so sibling text gathered by _Html is not included
                // here.
                writer.WriteCDATA(tag);
            }
        }

        static string _Html(IRenderContext context, HtmlInline html, string tag)
        {
            var txt = new StringBuilder();
            txt.Append(tag);

            // Inline types other than the three handled below are passed over without being
            // appended.
            for (Inline sibling = html.NextSibling; sibling != null; sibling = sibling.NextSibling)
            {
                var isHtml = sibling as HtmlInline;
                if (isHtml != null)
                {
                    var htmlTag = isHtml.Tag;
                    txt.Append(htmlTag);
                    // Example: the opening tag <span class="a"> with the sibling </span> gives the
                    // prefix <span, so the scan stops there.
                    if (_MatchTags(tag, htmlTag))
                    {
                        context.HtmlInlineEnd = isHtml;
                        break;
                    }
                    continue;
                }

                var entity = sibling as HtmlEntityInline;
                if (entity != null)
                {
                    // Original keeps the entity as written in the source, such as &amp;.
                    txt.Append(entity.Original);
                    continue;
                }

                var literal = sibling as LiteralInline;
                if (literal != null)
                {
                    txt.Append(literal);
                    continue;
                }
            }

            // This relies on HtmlInlineEnd being null on entry. When no closing tag was found,
            // only the opening tag is returned.
            if (context.HtmlInlineEnd == null)
            {
                // 没有找到hmtl标签结束
                return tag;
            }

            return txt.ToString();
        }

        private static bool _MatchTags(string tag, string aTag)
        {
            if (!aTag.StartsWith("</"))
            {
                return false;
            }

            var openTagPrefix = aTag.Replace("</", "<").Replace(">", "");
            return tag.StartsWith(openTagPrefix);
        }
    }
}
