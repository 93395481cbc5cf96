using System.IO;
using DalveRo.MD;
using DalveRo.MD.Dita;
using Xunit;

namespace MD.Tests
{
    public class ExportTests
    {
        /// <summary>What _SaveAsDita does: parse with the editor's pipeline and render.</summary>
        [Fact]
        public void DitaExport_WritesTopicWithTitleBodyAndPrologFromFrontMatter()
        {
            using (var tmp = new TempDir())
            {
                Nls.Initialize(tmp.Write("nls.txt", "Dita_DocType_topic=\nDita_topic={0}<topic id=\"t{1}\">{2}</topic>\n"));
                var options = new RenderOptions
                {
                    BaseUri = tmp.Path,
                    Html2DitaXsl = tmp.Write("html2dita.xsl",
                        "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
                        "<xsl:template match='/'><xsl:copy-of select='.'/></xsl:template></xsl:stylesheet>")
                };
                options.Normalize();
                var md = "---\nauthor: Ann\n---\n# My Title\n\nSome **bold** text.\n";

                var dita = Dita.Render(Markdig.Markdown.Parse(md, MarkdigDoc.Pipeline), options);

                var topic = dita.DocumentElement;
                Assert.Equal("topic", topic.Name);
                Assert.Equal("my_title", topic.GetAttribute("id"));
                Assert.Equal("My Title", topic.SelectSingleNode("title").InnerText);
                Assert.Equal("Ann", topic.SelectSingleNode("prolog/author").InnerText);
                Assert.Equal("Some bold text.", topic.SelectSingleNode("body/p").InnerText);
            }
        }

        /// <summary>The converter is a program the settings name; cat passes the text through.</summary>
        [Fact]
        public void HtmlExport_DropsFrontMatterAndRebasesLocalLinksToTheTargetFolder()
        {
            using (var tmp = new TempDir())
            {
                InOutSetting.PandocPath = "/bin/cat";
                InOutSetting.RebaseHtml = "img@src, a@href";
                var md = "---\ntitle: x\n---\n<img src=\"img/a.png\"> <a href=\"http://example.org/\">web</a>\n";

                var html = InOut.ToHtml(md, Path.Combine(tmp.Path, "src", "doc.md"), Path.Combine(tmp.Path, "out", "doc.html"));

                Assert.DoesNotContain("title: x", html);
                Assert.Contains("src=\"../src/img/a.png\"", html);
                Assert.Contains("href=\"http://example.org/\"", html);
            }
        }
    }
}
