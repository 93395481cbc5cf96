// Stands in for AvalonEdit's DocumentLine: one line of a TextDocument. A line keeps its identity
// while edits happen elsewhere in the document; a line removed by an edit is marked IsDeleted.
namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class DocumentLine : ISegment
    {
        private readonly TextDocument fDocument;

        internal DocumentLine(TextDocument document)
        {
            fDocument = document;
        }

        public int Offset { get; internal set; }
        /// <summary>Length without the line delimiter.</summary>
        public int Length { get; internal set; }
        /// <summary>0 for the last line, 1 for "\n" or "\r", 2 for "\r\n".</summary>
        public int DelimiterLength { get; internal set; }
        public int TotalLength => Length + DelimiterLength;
        public int EndOffset => Offset + Length;
        public int LineNumber { get; internal set; }
        public bool IsDeleted { get; internal set; }

        public DocumentLine PreviousLine =>
            IsDeleted || LineNumber <= 1 ? null : fDocument.Lines[LineNumber - 2];

        public DocumentLine NextLine =>
            IsDeleted || LineNumber >= fDocument.LineCount ? null : fDocument.Lines[LineNumber];

        public override string ToString() =>
            $"[DocumentLine {LineNumber}: Offset={Offset} Length={Length} Delimiter={DelimiterLength}]";
    }
}
