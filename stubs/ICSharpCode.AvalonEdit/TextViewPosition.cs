// Stands in for AvalonEdit's TextViewPosition: a line/column position as the view reports it.
// The default value (line 0) means "no position".
using System;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit
{
    public struct TextViewPosition : IEquatable<TextViewPosition>
    {
        public TextViewPosition(int line, int column, int visualColumn)
        {
            Line = line;
            Column = column;
            VisualColumn = visualColumn;
            IsAtEndOfLine = false;
        }

        public TextViewPosition(int line, int column) : this(line, column, -1)
        {
        }

        public TextViewPosition(TextLocation location) : this(location.Line, location.Column)
        {
        }

        public int Line { get; set; }
        public int Column { get; set; }
        public int VisualColumn { get; set; }
        public bool IsAtEndOfLine { get; set; }
        public TextLocation Location => new TextLocation(Line, Column);

        public bool Equals(TextViewPosition other) =>
            Line == other.Line && Column == other.Column && VisualColumn == other.VisualColumn;
        public override bool Equals(object obj) => obj is TextViewPosition other && Equals(other);
        public override int GetHashCode() => (Line << 16) ^ Column;
        public override string ToString() => $"[TextViewPosition Line={Line} Column={Column}]";
    }
}
