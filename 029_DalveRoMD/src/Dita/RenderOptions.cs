using DalveRo.Kit.Extensions;

namespace DalveRo.MD.Dita
{
    public sealed class RenderOptions
    {
        public string Input { get; set; }

        /// <summary>
        /// Base Uri of document.
        /// </summary>
        public string BaseUri { get; set; }

        /// <summary>
        /// Xslt file path for html to dita if we don't use our implementations.
        /// </summary>
        public string Html2DitaXsl { get; set; }

        public bool EnableHtmlForBlock { get; set; }

        public bool EnableHtmlForInline { get; set; }

        public bool EnableHtmlEscape { get; set; }

        /// <summary>
        /// If no blank lines, any paragraph will be paragraph syntax tree.
        /// </summary>
        public bool ImplicitParagraph { get; set; }

        public bool UseShortDescParagraph { get; set; }

        public bool UseIdFromYaml { get; set; }

        public bool UseLwDita { get; set; }

        public bool UseHtml2Dita { get; set; }

        /// <summary>
        /// If use html2dita, we might need to embedded one or no dita into html,
        /// this is for that purpose.
        /// </summary>
        public bool EmbedHtmlDita { get; set; }

        public char IdDash { get; set; }

        public string IdDashChars { get; set; }

        public bool IdNoDupDashes { get; set; }

        public bool FormatOutput { get; set; }

        /// <summary>
        /// Fills defaults: underscore as dash, and space, hyphen and underscore as characters
        /// turned into dashes.
        /// </summary>
        public void Normalize()
        {
            if (IdDash == 0) IdDash = '_';
            if (!IdDashChars.HasValue()) IdDashChars = " -_";
        }
    }
}
