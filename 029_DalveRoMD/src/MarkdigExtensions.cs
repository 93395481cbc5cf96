using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Markdig;
using Markdig.Renderers;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Markdig.Helpers;
using Markdig.Extensions.AutoIdentifiers;
using Markdig.Parsers;
using Markdig.Extensions.Tables;

namespace DalveRo.MD
{
    /// <summary>
    /// Extensions for Markdig objects.
    /// </summary>
    public static class MarkdigExtensions
    {
        public const string AttachedExceptionKey = "attached-exception";

        [ThreadStatic]
        private static StringWriter sWriter;

        /// <summary>
        /// Gets the attached <see cref="Exception"/> object.
        /// </summary>
        /// <param name="mdoc">The Markdown document.</param>
        /// <returns>An exception instance, or null if not attached.</returns>
        public static Exception GetAttachedException(this MarkdownDocument mdoc)
        {
            return mdoc.GetData(AttachedExceptionKey) as Exception;
        }

        /// <summary>
        /// Sets the attached <see cref="Exception"/> object.
        /// </summary>
        /// <param name="mdoc">The Markdown document.</param>
        /// <param name="ex">The exception to attach.</param>
        public static void SetAttachedException(this MarkdownDocument mdoc, Exception ex)
        {
            mdoc.SetData(AttachedExceptionKey, ex);
        }

        /// <summary>
        /// Render a <see cref="MarkdownDocument"/> to html text.
        /// </summary>
        /// <param name="doc">The <see cref="MarkdownDocument"/> to render.</param>
        /// <returns>A html text.</returns>
        public static string ToHtml(this MarkdigDoc doc)
        {
            if (doc == null)
                return null;

            string html = null;
            try
            {
                var writer = sWriter ?? (sWriter = new StringWriter());
                html = doc.Render(writer);
            }
#if !DEBUG
            catch (Exception ex)
            {
                Notify.Log(ex);
                html = "<p>An unexpected exception occurred:</p><pre>" + ex.ToString().Replace("&", "&amp;").Replace("<", "&lt;") + "</pre>";
            }
#endif
            finally
            {
                sWriter?.GetStringBuilder().Clear();
            }
            return html;
        }

        /// <summary>
        /// Gets the Leaf Block at the specified (document) position.
        /// </summary>
        /// <param name="block">The <see cref="Block"/> instance on which this method is called.</param>
        /// <param name="pos">The document position.</param>
        /// <returns>A Leaf Block instance at the specified (document) position.</returns>
        public static LeafBlock FindLeafBlockAtPosition(this Block block, int pos)
        {
            if (block == null)
                return null;

            if (!block.ContainsPosition(pos))
                return null;

            var leafBlock = block as LeafBlock;
            if (leafBlock != null)
                return leafBlock;

            var containerBlock = block as ContainerBlock;
            if (containerBlock != null)
            {
                int count = containerBlock.Count(), i = 0;
                for (; i < count; ++i)
                {
                    var blk = containerBlock[i];
                    if (blk.ContainsPosition(pos))
                        return blk.FindLeafBlockAtPosition(pos);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the <see cref="LiteralInline"/> instance at the end of a given Markdown object..
        /// </summary>
        /// <param name="obj">The Markdown object.</param>
        /// <returns>The <see cref="LiteralInline"/> instance at the end of a given <see cref="IMarkdownObject"/>.</returns>
        public static LiteralInline FindLastLiteralInline(this IMarkdownObject obj)
        {
            if (obj == null)
                return null;

            var leafBlock = obj as LeafBlock;
            if (leafBlock != null)
            {
                var inline = leafBlock.Inline?.LastChild;
                if (inline == null)
                    return null;
                return inline is LiteralInline ? inline as LiteralInline : inline.FindLastLiteralInline();
            }

            var containerInline = obj as ContainerInline;
            if (containerInline != null)
            {
                var inline = containerInline.LastChild;
                return inline is LiteralInline ? inline as LiteralInline : inline.FindLastLiteralInline();
            }

            return null;
        }

        /// <summary>
        /// Extracts the text inside a leaf <see cref="Block"/>.
        /// </summary>
        /// <param name="leafBlock">The <see cref="LeafBlock"/> instance.</param>
        /// <returns>Text extracted from the leaf block, stripped of all inline formattings.</returns>
        public static string GetText(this LeafBlock leafBlock)
        {
            if (leafBlock == null)
                return string.Empty;

            var sb = new StringBuilder(leafBlock.Span.Length);
            for (Inline inline = leafBlock.Inline; inline != null; inline = inline.NextSibling)
            {
                _WriteText(sb, inline);
            }
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void _WriteText(StringBuilder sb, ContainerInline containerInline)
        {
            for (var inline = containerInline.FirstChild; inline != null; inline = inline.NextSibling)
            {
                _WriteText(sb, inline);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static void _WriteText(StringBuilder sb, Inline inline)
        {
            var literalInline = inline as LiteralInline;
            if (literalInline != null)
            {
                sb.Append(literalInline.ToString());
            }

            var containerInline = inline as ContainerInline;
            if (containerInline != null)
            {
                _WriteText(sb, containerInline);
            }
        }

        public static Block FindNextBlock(this Block block)
        {
            ContainerBlock parent = block.Parent;
            Block nextBlock = null;
            for (int i = 0; i < parent.Count; ++i)
            {
                if (parent[i] == block && (i += 1) < parent.Count)
                {
                    nextBlock = parent[i];
                    break;
                }
            }
            return nextBlock;
        }
    }
}
