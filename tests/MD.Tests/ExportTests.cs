/*
 * Exercises the Markdown exports outside the editor. DITA is rendered through Dita.Render with the
 * editor's parse pipeline, and the HTML and PDF exports go through InOut with external tools named
 * in the static InOutSetting properties. The DITA tests load the shipped texts and the html2dita
 * stylesheet from the test binaries' folder and inspect the resulting XML document.
 */
using System.IO;
using System.Linq;
using DalveRo.MD;
using DalveRo.MD.Dita;
using Xunit;

namespace MD.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Folder of the test binaries, where the nls texts and the xsl stylesheet are expected.
        /// </summary>
        private static readonly string Bin = System.AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>What _SaveAsDita does, with the shipped texts and stylesheet: parse with the editor's pipeline and render.</summary>
        [Fact]
        public void DitaExport_WritesTopicWithTitleBodyAndPrologFromFrontMatter()
        {
            Nls.Initialize(Path.Combine(Bin, "nls", "MD.txt"));
            var options = new RenderOptions { BaseUri = Bin, Html2DitaXsl = Path.Combine(Bin, "xsl", "html2dita.xsl"), EnableHtmlEscape = true };
            options.Normalize();
            var md = "---\nauthor: Ann\n---\n# My Title\n\nSome **bold** text.\n\n<table><tr><td>x</td></tr></table>\n";

            var dita = Dita.Render(Markdig.Markdown.Parse(md, MarkdigDoc.Pipeline), options);

            // The save dialog's filter index picks the format: HTML, full HTML, DOCX, DITA, PDF.
            Assert.Equal(new[] { "*.html", "*.html", "*.docx", "*.dita", "*.pdf" }, Nls.ExportFilter.Split('|').Where((_, i) => i % 2 == 1));
            Assert.Equal("topic", dita.DocumentType.Name);
            var topic = dita.DocumentElement;
            Assert.Equal("topic", topic.Name);
            // The id comes from the title, lower-cased with the space turned into an underscore.
            Assert.Equal("my_title", topic.GetAttribute("id"));
            Assert.Equal("My Title", topic.SelectSingleNode("title").InnerText);
            // The front matter's author lands in the prolog.
            Assert.Equal("Ann", topic.SelectSingleNode("prolog/author").InnerText);
            // InnerText joins the text of child elements, so this checks the words and not how
            // bold is marked.
            Assert.Equal("Some bold text.", topic.SelectSingleNode("body/p").InnerText);
            // Without UseHtml2Dita, the raw HTML table is kept inside a foreign element marked
            // html-embed.
            Assert.NotNull(topic.SelectSingleNode("body/foreign[@outputclass='html-embed']"));

            // Text without a heading is wrapped in the shipped topic template.
            var wrapped = Dita.Render(Markdig.Markdown.Parse("Just text.\n", MarkdigDoc.Pipeline), options).DocumentElement;
            Assert.StartsWith("topic_", wrapped.GetAttribute("id"));
            Assert.Equal("Just text.", wrapped.SelectSingleNode("body/p").InnerText);
        }

        /// <summary>Blocks and inlines without a handler of their own, such as a list or a link, still give their content; entities stay text.</summary>
        [Fact]
        public void DitaExport_KeepsTheContentOfListsAndLinks()
        {
            Nls.Initialize(Path.Combine(Bin, "nls", "MD.txt"));
            var options = new RenderOptions { BaseUri = Bin, Html2DitaXsl = Path.Combine(Bin, "xsl", "html2dita.xsl"), EnableHtmlEscape = true };
            options.Normalize();
            var md = "# T\n\nSee [the guide](a.md) now.\n\n- item one\n\nA &lt; B &amp; C\n";

            var body = Dita.Render(Markdig.Markdown.Parse(md, MarkdigDoc.Pipeline), options).DocumentElement.SelectSingleNode("body");

            // The link keeps only its text here; the list item comes out as the second paragraph,
            // and entities are decoded to characters.
            Assert.Equal("See the guide now.", body.SelectSingleNode("p[1]").InnerText);
            Assert.Equal("item one", body.SelectSingleNode("p[2]").InnerText);
            Assert.Equal("A < B & C", body.SelectSingleNode("p[3]").InnerText);
            // The path starts with //, so no comment node may appear anywhere in the document.
            Assert.Null(body.SelectSingleNode("//comment()"));
        }

        /// <summary>With html2dita on, the shipped stylesheet turns HTML blocks and inline tags into DITA elements.</summary>
        [Fact]
        public void Html2Dita_TurnsHtmlIntoDitaElements()
        {
            Nls.Initialize(Path.Combine(Bin, "nls", "MD.txt"));
            var options = new RenderOptions
            {
                BaseUri = Bin,
                Html2DitaXsl = Path.Combine(Bin, "xsl", "html2dita.xsl"),
                UseHtml2Dita = true,
                EmbedHtmlDita = true
            };
            options.Normalize();
            var md = "# T\n\n<table><tr><th>H</th></tr><tr><td><b>x</b></td></tr></table>\n\n<ul><li><a href=\"a.md\">A</a></li></ul>\n\nSay <i>hi</i> now.\n";

            var body = Dita.Render(Markdig.Markdown.Parse(md, MarkdigDoc.Pipeline), options).DocumentElement.SelectSingleNode("body");

            // The table becomes a simpletable, with its th row as the sthead and its td row as a
            // strow, and the inline b is kept; the anchor becomes an xref that keeps its href.
            Assert.Equal("H", body.SelectSingleNode("simpletable/sthead/stentry").InnerText);
            Assert.Equal("x", body.SelectSingleNode("simpletable/strow/stentry/b").InnerText);
            Assert.Equal("a.md", body.SelectSingleNode("ul/li/xref/@href").Value);
            Assert.Equal("hi", body.SelectSingleNode("p/i").InnerText);
        }

        /// <summary>The converter is a program the settings name; cat passes the text through.</summary>
        [Fact]
        public void HtmlExport_DropsFrontMatterAndRebasesLocalLinksToTheTargetFolder()
        {
            using (var tmp = new TempDir())
            {
                // These settings are static and stay set for later tests. /bin/cat acts as the
                // converter, so the HTML is the input text after the front matter is removed.
                InOutSetting.PandocPath = "/bin/cat";
                // These are element@attribute pairs whose local links are rebased; the http link
                // shows that absolute ones stay as they are.
                InOutSetting.RebaseHtml = "img@src, a@href";
                var md = "---\ntitle: x\n---\n<img src=\"img/a.png\"> <a href=\"http://example.org/\">web</a>\n";

                var html = InOut.ToHtml(md, Path.Combine(tmp.Path, "src", "doc.md"), Path.Combine(tmp.Path, "out", "doc.html"));

                Assert.DoesNotContain("title: x", html);
                // img/a.png is relative to src/doc.md; seen from out/doc.html it becomes
                // ../src/img/a.png.
                Assert.Contains("src=\"../src/img/a.png\"", html);
                Assert.Contains("href=\"http://example.org/\"", html);
            }
        }

        /// <summary>What _SaveAsPdf does: the HTML export goes through the wkhtmltopdf the settings name.</summary>
        [Fact]
        public void PdfExport_RunsWkhtmltopdfOverTheHtml()
        {
            using (var tmp = new TempDir())
            {
                InOutSetting.PandocPath = "/bin/cat";
                // Needs wkhtmltopdf at this path on the machine running the test.
                InOutSetting.PdfToolPath = "/usr/bin/wkhtmltopdf";

                var pdf = InOut.ToPdf("<h1>Report</h1>\n", Path.Combine(tmp.Path, "doc.md"), Path.Combine(tmp.Path, "doc.pdf"));

                // A PDF file begins with the %PDF- header.
                Assert.Equal("%PDF-", System.Text.Encoding.ASCII.GetString(pdf, 0, 5));
            }
        }
    }
}
