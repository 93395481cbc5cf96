/*
 * Converts a parsed Markdig document into a DITA XmlDocument. Render wires up a
 * StringWriter-backed Writer, a Resolver, a RenderContext with its IdProvider, and a Renderer. It
 * registers the handlers and lets the renderer write XML text into the StringWriter. The text then
 * gets a DITA doctype and, unless it already starts with a topic or dita root, is wrapped in a
 * topic template. The result is parsed into an XmlDocument, and a parse failure is logged and
 * yields null.
 */
using System.IO;
using System.Xml;
using Markdig.Syntax;
using DalveRo.MD.Dita.Handler;
using DalveRo.MD.Dita.Handler.Inlines;

namespace DalveRo.MD.Dita
{
    public static class Dita
    {
        public static XmlDocument Render(MarkdownDocument doc, RenderOptions options)
        {
            StringWriter sw = new StringWriter();
            Resolver resolver = new Resolver(options.BaseUri);
            Writer writer = new Writer(sw, resolver, options);
            RenderContext context = new RenderContext(new IdProvider(options));
            Renderer renderer = new Renderer(options, context, writer);
            // Handlers must be registered before Render runs; node types without a handler fall
            // back to the renderer's generic traversal or become comments.
            _Setup(renderer);
            renderer.Render(doc);
            return _ToDita(sw, options);
        }

        private static void _Setup(Renderer renderer)
        {
            renderer
                // block
                .Add(new DocumentHandler())
                .Add(new HeadingBlockHandler())
                .Add(new HtmlBlockHandler())
                .Add(new ParagraphBlockHandler())
                .Add(new YamlFrontMatterBlockHandler())
                // inline
                .Add(new EmphasisInlineHandler())
                .Add(new HtmlEntityInlineHandler())
                .Add(new HtmlInlineHandler())
                .Add(new LiteralInlineHandler())
                ;
        }

        private static XmlDocument _ToDita(StringWriter stringWriter, RenderOptions options)
        {
            return _ToXml(_Patch(stringWriter.ToString(), options));
        }

        private static string _Patch(string xml, RenderOptions options)
        {
            // Chooses between the lightweight-topic doctype and the full topic doctype; either one
            // ends up in front of the XML text.
            string docType = options.UseLwDita ? Nls.Dita_DocType_lwtopic : 
                Nls.Dita_DocType_topic;
            // The first check runs on the untrimmed text so Trim is skipped when a root element
            // already starts the string; e.g. "  <topic id=..." fails the first check, is trimmed,
            // passes the second, and is returned as doctype plus trimmed text.
            if (_NeedWrap(xml))
            {
                xml = xml.Trim();
                if (_NeedWrap(xml))
                {
                    // The fragment is placed into the topic template together with the doctype and
                    // a new GUID, so two calls on the same input give different output.
                    return string.Format(Nls.Dita_topic, docType, 
                        System.Guid.NewGuid(), xml);
                }
            }
            return docType + xml;
        }

        static bool _NeedWrap(string xml)
        {
            // Prefix test is case-sensitive and needs the space after "topic", so a bare "<topic>"
            // root is still treated as needing a wrapper.
            return !xml.StartsWith("<topic ") && !xml.StartsWith("<dita");
        }

        static XmlDocument _ToXml(string xml)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                return doc;
            }
            catch (System.Exception ex)
            {
                // Malformed XML is logged instead of thrown, so callers of Render must handle a
                // null result.
                Notify.Log(ex);
            }
            return null;
        }
    }
}
