/*
 * Resolves Markdig syntax types by assembly-qualified name when the class is initialized, giving
 * Type handles for block, extension and inline nodes. Each helper adds a namespace prefix and
 * names the Markdig.Signed assembly. Type.GetType returns null instead of throwing when the type
 * or assembly cannot be found, so any of these fields may be null.
 */
using System;

namespace DalveRo.MD.Dita
{
    public static class Types
    {
        private static Type _BlockT(string name)
        {
            return Type.GetType("Markdig.Syntax." + name + ", Markdig.Signed");
        }
        private static Type _InlineT(string name)
        {
            return Type.GetType("Markdig.Syntax.Inlines." + name + ", Markdig.Signed");
        }
        private static Type _ExtT(string name)
        {
            return Type.GetType("Markdig.Extensions." + name + ", Markdig.Signed");
        }
        // blocks
        public static readonly Type MarkdownDocument = _BlockT("MarkdownDocument");
        public static readonly Type HeadingBlock = _BlockT("HeadingBlock");
        /// <summary>
        /// Uses the extensions prefix, giving the name Markdig.Extensions.Yaml.YamlFrontMatterBlock
        /// rather than one under Markdig.Syntax.
        /// </summary>
        public static readonly Type YamlFrontMatterBlock = _ExtT("Yaml.YamlFrontMatterBlock");
        public static readonly Type ParagraphBlock = _BlockT("ParagraphBlock");
        public static readonly Type HtmlBlock = _BlockT("HtmlBlock");

        // inlines
        public static readonly Type EmphasisInline = _InlineT("EmphasisInline");
        public static readonly Type LiteralInline = _InlineT("LiteralInline");
        public static readonly Type HtmlInline = _InlineT("HtmlInline");
        public static readonly Type HtmlEntityInline = _InlineT("HtmlEntityInline");
        public static readonly Type LinkInline = _InlineT("LinkInline");
    }
}
