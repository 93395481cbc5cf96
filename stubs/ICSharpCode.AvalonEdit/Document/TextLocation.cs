// Stands in for AvalonEdit's TextLocation: a 1-based line and column.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>
    /// Unlike AvalonEdit's TextLocation, this stub defines no comparison, CompareTo or == and !=
    /// operators, only Equals.
    /// </summary>
    public struct TextLocation : IEquatable<TextLocation>
    {
        public TextLocation(int line, int column)
        {
            Line = line;
            Column = column;
        }

        public int Line { get; }
        public int Column { get; }
        public bool IsEmpty => Line <= 0 && Column <= 0;

        public bool Equals(TextLocation other) => Line == other.Line && Column == other.Column;
        public override bool Equals(object obj) => obj is TextLocation other && Equals(other);
        public override int GetHashCode() => (Line << 16) ^ Column;
        public override string ToString() => $"(Line {Line}, Col {Column})";
    }
}
