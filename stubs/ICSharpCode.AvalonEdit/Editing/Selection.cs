// Stands in for AvalonEdit's Selection: a simple selection between an anchor and an active
// offset of a document. An empty selection has no positions (line 0).
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class Selection
    {
        private readonly TextDocument fDocument;

        internal Selection(TextDocument document, int anchorOffset, int activeOffset)
        {
            fDocument = document;
            AnchorOffset = anchorOffset;
            ActiveOffset = activeOffset;
        }

        internal int AnchorOffset { get; }
        internal int ActiveOffset { get; }

        public bool IsEmpty => AnchorOffset == ActiveOffset;
        public int Length => Math.Abs(ActiveOffset - AnchorOffset);

        /// <summary>Where the selection was started; it may lie after EndPosition.</summary>
        public TextViewPosition StartPosition => _Position(AnchorOffset);
        public TextViewPosition EndPosition => _Position(ActiveOffset);

        public ISegment SurroundingSegment =>
            IsEmpty ? null : new TextSegment { StartOffset = Math.Min(AnchorOffset, ActiveOffset), Length = Length };

        public string GetText() => IsEmpty ? string.Empty : fDocument.GetText(SurroundingSegment);

        private TextViewPosition _Position(int offset) =>
            IsEmpty ? default(TextViewPosition) : new TextViewPosition(fDocument.GetLocation(offset));
    }
}
