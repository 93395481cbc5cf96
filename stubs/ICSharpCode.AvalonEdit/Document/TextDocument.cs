// Stands in for AvalonEdit's TextDocument: the editor's text model. It holds the text and its
// lines, does every insert/remove/replace, records each change on its UndoStack and raises
// Changing/Changed/TextChanged. It uses no WPF type, so it also runs outside WPF.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class TextDocument
    {
        private string fText = string.Empty;
        private List<DocumentLine> fLines = new List<DocumentLine>();
        private int fUpdateDepth;
        private bool fChangedInUpdate;

        public TextDocument() : this(string.Empty)
        {
        }

        public TextDocument(string text)
        {
            UndoStack = new UndoStack(this);
            // A null text gives an empty document in this stub, where AvalonEdit's TextDocument
            // throws ArgumentNullException.
            fText = text ?? string.Empty;
            _UpdateLines(0, 0, fText.Length);
        }

        public event EventHandler<DocumentChangeEventArgs> Changing;
        public event EventHandler<DocumentChangeEventArgs> Changed;
        /// <summary>Raised after a change, or once at the end of an update group.</summary>
        public event EventHandler TextChanged;
        public event EventHandler UpdateStarted;
        public event EventHandler UpdateFinished;

        public UndoStack UndoStack { get; }

        /// <summary>Setting the text replaces the whole document as one undoable change.</summary>
        public string Text
        {
            get { return fText; }
            // A null value empties the document here, where AvalonEdit throws
            // ArgumentNullException.
            set { Replace(0, fText.Length, value ?? string.Empty); }
        }

        public int TextLength => fText.Length;
        public int LineCount => fLines.Count;
        public IList<DocumentLine> Lines { get; private set; }
        public bool IsInUpdate => fUpdateDepth > 0;

        public char GetCharAt(int offset)
        {
            if (offset < 0 || offset >= fText.Length)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset < " + fText.Length);
            return fText[offset];
        }

        public string GetText(int offset, int length)
        {
            _CheckRange(offset, length);
            return fText.Substring(offset, length);
        }

        public string GetText(ISegment segment)
        {
            if (segment == null) throw new ArgumentNullException(nameof(segment));
            return GetText(segment.Offset, segment.Length);
        }

        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > fLines.Count)
                throw new ArgumentOutOfRangeException(nameof(number), number, "1 <= number <= " + fLines.Count);
            return fLines[number - 1];
        }

        /// <summary>An offset at a line's delimiter belongs to that line; TextLength to the last.</summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            if (offset < 0 || offset > fText.Length)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + fText.Length);
            int lo = 0, hi = fLines.Count - 1;
            while (lo < hi)
            {
                int mid = (lo + hi + 1) / 2;
                if (fLines[mid].Offset <= offset) lo = mid; else hi = mid - 1;
            }
            return fLines[lo];
        }

        /// <summary>Columns are 1-based and clamped to the line, so column 0 is the line start.</summary>
        public int GetOffset(int line, int column)
        {
            var docLine = GetLineByNumber(line);
            if (column <= 1) return docLine.Offset;
            if (column > docLine.Length) return docLine.EndOffset;
            return docLine.Offset + column - 1;
        }

        public int GetOffset(TextLocation location) => GetOffset(location.Line, location.Column);

        public TextLocation GetLocation(int offset)
        {
            var line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        public void Insert(int offset, string text) => Replace(offset, 0, text);

        public void Remove(int offset, int length) => Replace(offset, length, string.Empty);

        public void Remove(ISegment segment) => Replace(segment.Offset, segment.Length, string.Empty);

        public void Replace(ISegment segment, string text) => Replace(segment.Offset, segment.Length, text);

        /// <summary>
        /// No owner-thread check is made in this stub, while AvalonEdit's TextDocument throws
        /// InvalidOperationException when used from a thread other than the one that owns it.
        /// </summary>
        public void Replace(int offset, int length, string text)
        {
            // Null text counts as empty here, where AvalonEdit's Replace throws
            // ArgumentNullException.
            text = text ?? string.Empty;
            _CheckRange(offset, length);
            if (length == 0 && text.Length == 0) return;
            var args = new DocumentChangeEventArgs(offset, fText.Substring(offset, length), text);
            Changing?.Invoke(this, args);
            fText = fText.Substring(0, offset) + text + fText.Substring(offset + length);
            _UpdateLines(offset, length, text.Length);
            UndoStack.Push(args);
            Changed?.Invoke(this, args);
            if (fUpdateDepth > 0) fChangedInUpdate = true;
            else TextChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Changes up to the matching EndUpdate form one undo step.</summary>
        public void BeginUpdate()
        {
            if (fUpdateDepth++ == 0)
            {
                UndoStack.StartUndoGroup();
                UpdateStarted?.Invoke(this, EventArgs.Empty);
            }
        }

        public void EndUpdate()
        {
            if (fUpdateDepth == 0) throw new InvalidOperationException("EndUpdate without BeginUpdate");
            if (--fUpdateDepth > 0) return;
            UndoStack.EndUndoGroup();
            UpdateFinished?.Invoke(this, EventArgs.Empty);
            if (fChangedInUpdate)
            {
                fChangedInUpdate = false;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public IDisposable RunUpdate()
        {
            BeginUpdate();
            return new UpdateScope(this);
        }

        private sealed class UpdateScope : IDisposable
        {
            private TextDocument fDocument;
            public UpdateScope(TextDocument document) { fDocument = document; }
            public void Dispose()
            {
                fDocument?.EndUpdate();
                fDocument = null;
            }
        }

        private void _CheckRange(int offset, int length)
        {
            if (offset < 0 || offset > fText.Length)
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "0 <= offset <= " + fText.Length);
            if (length < 0 || offset + length > fText.Length)
                throw new ArgumentOutOfRangeException(nameof(length), length, "0 <= length, offset + length <= " + fText.Length);
        }

        /// <summary>
        /// Splits the text into lines again. Lines before and after the changed range keep their
        /// objects (shifted), the first changed line keeps its object, and the others are new;
        /// lines that no longer exist are marked deleted.
        /// </summary>
        private void _UpdateLines(int offset, int removed, int inserted)
        {
            var fresh = _Split(fText);
            var old = fLines;
            int delta = inserted - removed;
            int p = 0;
            while (p < old.Count && p < fresh.Count && old[p].Offset + old[p].TotalLength <= offset
                   && _Same(old[p], fresh[p], 0))
                p++;
            int s = 0;
            while (s < old.Count - p && s < fresh.Count - p)
            {
                var o = old[old.Count - 1 - s];
                if (o.Offset < offset + removed || !_Same(o, fresh[fresh.Count - 1 - s], delta)) break;
                s++;
            }
            var lines = new List<DocumentLine>(fresh.Count);
            lines.AddRange(old.GetRange(0, p));
            int oldMid = old.Count - s - p;
            for (int i = p; i < fresh.Count - s; i++)
                lines.Add(i == p && oldMid > 0 ? old[p] : new DocumentLine(this));
            for (int i = (oldMid > 0 && fresh.Count - s > p) ? p + 1 : p; i < old.Count - s; i++)
                old[i].IsDeleted = true;
            lines.AddRange(old.GetRange(old.Count - s, s));
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                line.LineNumber = i + 1;
                line.Offset = fresh[i].Offset;
                line.Length = fresh[i].Length;
                line.DelimiterLength = fresh[i].Delimiter;
            }
            fLines = lines;
            // Each change makes a new collection, so a Lines reference kept from before an edit
            // still shows the old lines, while AvalonEdit's Lines is one list that stays current.
            Lines = new ReadOnlyCollection<DocumentLine>(lines);
        }

        private static bool _Same(DocumentLine line, (int Offset, int Length, int Delimiter) fresh, int delta) =>
            line.Offset + delta == fresh.Offset && line.Length == fresh.Length && line.DelimiterLength == fresh.Delimiter;

        private static List<(int Offset, int Length, int Delimiter)> _Split(string text)
        {
            var result = new List<(int, int, int)>();
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c != '\r' && c != '\n') continue;
                int delimiter = (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ? 2 : 1;
                result.Add((start, i - start, delimiter));
                i += delimiter - 1;
                start = i + 1;
            }
            result.Add((start, text.Length - start, 0));
            return result;
        }
    }
}
