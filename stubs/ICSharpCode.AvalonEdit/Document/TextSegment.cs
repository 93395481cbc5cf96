// Stands in for AvalonEdit's TextSegment: a start offset and a length. In a TextSegmentCollection
// tied to a document it follows the document's edits.
namespace ICSharpCode.AvalonEdit.Document
{
    public class TextSegment : ISegment
    {
        private int fStartOffset;
        private int fLength;

        internal ITextSegmentOwner Owner { get; set; }

        public int StartOffset
        {
            get { return fStartOffset; }
            set
            {
                fStartOffset = value;
                Owner?.OnSegmentMoved();
            }
        }

        public int Length
        {
            get { return fLength; }
            set { fLength = value < 0 ? 0 : value; }
        }

        /// <summary>Setting the end changes the length and keeps the start.</summary>
        public int EndOffset
        {
            get { return StartOffset + Length; }
            set { Length = value - StartOffset; }
        }

        int ISegment.Offset => StartOffset;

        public override string ToString() => $"[TextSegment Start={StartOffset} Length={Length}]";
    }

    internal interface ITextSegmentOwner
    {
        void OnSegmentMoved();
    }
}
