// Stands in for AvalonEdit's Caret: the insertion point of a TextArea. It follows the document's
// edits and can be set by offset, line, column or position.
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class Caret
    {
        private readonly TextArea fTextArea;
        private int fOffset;

        internal Caret(TextArea textArea)
        {
            fTextArea = textArea;
        }

        public event EventHandler PositionChanged;

        /// <summary>Clamped to the document.</summary>
        public int Offset
        {
            get { return fOffset; }
            set
            {
                int length = fTextArea.Document?.TextLength ?? 0;
                value = Math.Max(0, Math.Min(length, value));
                if (value == fOffset) return;
                fOffset = value;
                _OnMoved();
            }
        }

        public TextLocation Location =>
            fTextArea.Document == null ? new TextLocation(1, 1) : fTextArea.Document.GetLocation(fOffset);

        public TextViewPosition Position
        {
            get { return new TextViewPosition(Location); }
            set { Offset = fTextArea.Document.GetOffset(value.Line, value.Column); }
        }

        /// <summary>Moving to another line keeps the column where that line is long enough.</summary>
        public int Line
        {
            get { return Location.Line; }
            set { Offset = fTextArea.Document.GetOffset(value, Column); }
        }

        public int Column
        {
            get { return Location.Column; }
            set { Offset = fTextArea.Document.GetOffset(Line, value); }
        }

        public void BringCaretToView() => fTextArea.MakeOffsetVisible(fOffset);

        internal void OnDocumentChanged(DocumentChangeEventArgs e)
        {
            int moved = e.GetNewOffset(fOffset, moveAfterInsertion: true);
            if (moved == fOffset) return;
            fOffset = moved;
            _OnMoved();
        }

        internal void Reset()
        {
            fOffset = 0;
            _OnMoved();
        }

        private void _OnMoved()
        {
            fTextArea.TextView.InvalidateVisual();
            PositionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
