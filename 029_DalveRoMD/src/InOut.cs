using HtmlAgilityPack;
using System;
using DalveRo.Kit.Extensions;

namespace DalveRo.MD
{
    /// <summary>
    /// Methods for Import/Export operations.
    /// </summary>
    internal static class InOut
    {
        /// <summary>
        /// Generates html snippet from Markdown text.
        /// </summary>
        /// <param name="markdown">The Markdown text.</param>
        /// <param name="srcPath">The source path of the Markdown text.</param>
        /// <param name="tgtPath">The target path of the html text.</param>
        /// <returns>A string.</returns>
        public static string ToHtml(string markdown, string srcPath, string tgtPath)
        {
            // The HTML is converted first and only then are its relative URLs rebased from the
            // source path to the target path, so links still resolve from the output location.
            return Rebase.ResolveUrls(_ToHtml(markdown), srcPath, tgtPath);
        }

        /// <summary>
        /// Generates a full html document from Markdown text.
        /// </summary>
        /// <param name="markdown">The Markdown text.</param>
        /// <param name="srcPath">The source path of the Markdown text.</param>
        /// <param name="tgtPath">The target path of the html text.</param>
        /// <returns>A full html text.</returns>
        public static string ToFullHtml(string markdown, string srcPath, string tgtPath)
        {
            // The template's own URLs are rebased separately, relative to the template file rather
            // than the Markdown source, because the template may live in another folder.
            return Rebase.ResolveTemplateUrls(
                _ApplyHtmlTemplate(
                    ToHtml(markdown, srcPath, tgtPath),
                    InOutSetting.HtmlTemplate,
                    InOutSetting.HtmlTemplateContainerId),
                InOutSetting.HtmlTemplate,
                tgtPath);
        }

        /// <summary>
        /// Applies html text to the specified document.
        /// </summary>
        /// <param name="html">The html text.</param>
        /// <param name="templatePath">The html document path.</param>
        /// <param name="containerId">The HTML container element id.</param>
        /// <returns>The html text of the whole document.</returns>
        /// <exception cref="System.Exception">Error_Export_Container_NotFound</exception>
        public static string _ApplyHtmlTemplate(string html, string templatePath, string containerId)
        {
            // An empty container id and a missing container element raise the same error, so
            // callers handle both cases with one message key.
            if (!containerId.HasValue())
                throw new System.Exception("Error_Export_Container_NotFound");

            var docHtml = new HtmlDocument();
            docHtml.Load(templatePath);
            var container = docHtml.GetElementbyId(containerId);
            if (container != null)
            {
                // The whole content of the container element is replaced, so any placeholder
                // markup the template holds inside it is discarded.
                container.InnerHtml = html;
            }
            else
            {
                throw new System.Exception("Error_Export_Container_NotFound");
            }

            return docHtml.DocumentNode.WriteTo();
        }

        private static string _ToHtml(string markdown)
        {
            // YAML front matter is stripped before conversion so that it does not appear as body
            // text in the output.
            var pandoc = new Pandoc(Cleanup.RemoveYamlFrontMatter(markdown), InOutSetting.PandocGfmToHtml);
            return pandoc.Run();
        }

        /// <summary>
        /// Generates Markdown text from html file.
        /// </summary>
        /// <param name="filepath">The html file path.</param>
        /// <returns>A Markdown text.</returns>
        public static string FromHtml(string filepath)
        {
            // The file path is quoted so that paths containing spaces reach the converter as a
            // single argument.
            return new Pandoc($"-f html -t {InOutSetting.PandocGfmToHtml} --wrap=none \"{filepath}\"").Run();
        }

        /// <summary>
        /// Generates Markdown text from html text.
        /// </summary>
        /// <param name="text">The html text.</param>
        /// <returns>A Markdown text.</returns>
        public static string FromHtmlText(string text)
        {
            // Here the HTML is passed as input text instead of a file path; --wrap=none keeps each
            // paragraph on one line.
            string arguments = $"-f html -t {InOutSetting.PandocGfmToHtml} --wrap=none";
            return new Pandoc(text, arguments).Run();
        }

        /// <summary>
        /// Generates Pdf binary from Markdown text.
        /// </summary>
        /// <param name="markdown">The Markdown text.</param>
        /// <param name="docPath">The source path of the Markdown text.</param>
        /// <param name="filepath">The path of the Pdf document.</param>
        /// <returns>The bytes of the Pdf document.</returns>
        public static byte[] ToPdf(string markdown, string docPath, string filepath)
        {
            // The converter reads the HTML from its input, so local links become file URLs that it
            // can resolve; the PDF comes back on its output.
            var html = Rebase.FixUrls(_ToHtml(markdown), docPath, filepath, true);
            var si = Pandoc.ProcessStartInfo(InOutSetting.PdfToolPath, "--quiet --encoding utf-8 --enable-local-file-access - -", true);
            return Pandoc.BytesFromExecuteProcess(html, si);
        }

        /// <summary>
        /// Generates Markdown text from Docx file.
        /// </summary>
        /// <param name="filepath">The Docx file path.</param>
        /// <returns>A Markdown text.</returns>
        public static string FromDocx(string filepath)
        {
            return new Pandoc($"-f docx -t {InOutSetting.PandocGfmToHtml} \"{filepath}\"").Run();
        }

        /// <summary>
        /// Writes a Docx document generated from Markdown text.
        /// </summary>
        /// <param name="markdown">The Markdown text.</param>
        /// <param name="docPath">The source path of the Markdown text.</param>
        /// <param name="filepath">The path of the Docx document.</param>
        /// <returns>The converter output.</returns>
        public static string ToDocx(string markdown, string docPath, string filepath)
        {
            // The final false argument is passed to FixUrls for the Docx target, unlike the ToHtml
            // path, which uses ResolveUrls.
            var fixedHtml = Rebase.FixUrls(_ToHtml(markdown), docPath, filepath, false);
            // With -o the converter writes the file itself, so the returned string is only the
            // converter's console output.
            string arguments = $"-f html -t docx -o \"{filepath}\"";
            return new Pandoc(fixedHtml, arguments).Run();
        }
    }
}
