using Markdig.Syntax.Inlines;

namespace DalveRo.MD
{
    /// <summary>
    /// A problem found in a Markdown document.
    /// </summary>
    public class Error
    {
        public string File { get; set; }
        public string Message { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public string ErrorCode { get; set; }
        public bool Fatal { get; set; }
        public Span Span { get; set; }
    }

    /// <summary>
    /// A link whose target does not exist.
    /// </summary>
    public class LinkError : Error
    {
        public static LinkError Create(string file, LinkInline link) => new LinkError
        {
            File = file,
            Message = "Link target not found: " + link.Url,
            Line = link.Line + 1,
            Column = link.Column + 1,
            ErrorCode = "MK0001",
            Span = new Span(link.Span.Start, link.Span.Length)
        };
    }
}
