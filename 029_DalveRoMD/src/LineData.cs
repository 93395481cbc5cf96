using System.Text.RegularExpressions;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;

namespace DalveRo.MD
{
    /// <summary>
    /// One document line seen as a possible list item: its text, list type and marker, with the
    /// edits that insert, remove or replace the marker. Indentation before a marker is kept.
    /// </summary>
    internal sealed class LineData
    {
        private readonly TextDocument fDocument;
        private readonly DocumentLine fLine;

        /// <summary>The line that holds the caret.</summary>
        public LineData(TextEditor editor) : this(editor, editor.Document.GetLineByOffset(editor.CaretOffset))
        {
        }

        public LineData(TextEditor editor, DocumentLine line) : this(editor.Document, line)
        {
        }

        public LineData(TextDocument document, DocumentLine line)
        {
            fDocument = document;
            fLine = line;
        }

        public string Text => fDocument.GetText(fLine.Offset, fLine.Length);
        public int Offset => fLine.Offset;
        public ListType ListType => ListMarker.GetListType(Text);
        public bool IsEmpty => string.IsNullOrWhiteSpace(Text);

        public LineData PreviousLine =>
            fLine.PreviousLine == null ? null : new LineData(fDocument, fLine.PreviousLine);

        /// <summary>Puts the marker before the first non-blank character.</summary>
        public void InsertMarker(string display)
        {
            fDocument.Insert(Offset + _Leading.Length, display);
        }

        public void RemoveMarker()
        {
            var marker = ListMarker.GetMarkerText(Text, ListType);
            int leading = _Leading.Length;
            if (marker.Length > leading)
                fDocument.Remove(Offset + leading, marker.Length - leading);
        }

        /// <summary>Replaces the marker that matches the given pattern (after the indentation) with display.</summary>
        public void ReplaceMarker(string markerPattern, string display)
        {
            var match = new Regex(@"^(?<leading>\s*)" + markerPattern).Match(Text);
            if (!match.Success) return;
            int leading = match.Groups["leading"].Length;
            fDocument.Replace(Offset + leading, match.Length - leading, display);
        }

        private string _Leading => Regex.Match(Text, @"^\s*").Value;
    }
}
