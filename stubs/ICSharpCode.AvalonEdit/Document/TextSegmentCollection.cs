// Stands in for AvalonEdit's TextSegmentCollection: segments enumerated in order of their start
// offset. When made for a document, each edit of that document moves the segments with the text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class TextSegmentCollection<T> : ICollection<T>, ITextSegmentOwner where T : TextSegment
    {
        private readonly List<T> fSegments = new List<T>();
        private bool fUnsorted;

        public TextSegmentCollection()
        {
        }

        public TextSegmentCollection(TextDocument textDocument)
        {
            if (textDocument == null) throw new ArgumentNullException(nameof(textDocument));
            textDocument.Changed += _OnDocumentChanged;
        }

        public int Count => fSegments.Count;
        public bool IsReadOnly => false;

        public void Add(T item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            // A segment already held by another collection is simply taken over here, where
            // AvalonEdit's TextSegmentCollection throws an ArgumentException for it.
            item.Owner = this;
            fSegments.Add(item);
            fUnsorted = true;
        }

        public bool Remove(T item)
        {
            if (!fSegments.Remove(item)) return false;
            item.Owner = null;
            return true;
        }

        public void Clear()
        {
            foreach (var segment in fSegments) segment.Owner = null;
            fSegments.Clear();
        }

        public bool Contains(T item) => fSegments.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => _Sorted().CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => _Sorted().ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Segments that overlap or touch the given range.</summary>
        public IEnumerable<T> FindOverlappingSegments(int offset, int length) =>
            _Sorted().Where(s => s.StartOffset <= offset + length && s.EndOffset >= offset).ToList();

        public IEnumerable<T> FindOverlappingSegments(ISegment segment) =>
            FindOverlappingSegments(segment.Offset, segment.Length);

        void ITextSegmentOwner.OnSegmentMoved() => fUnsorted = true;

        private List<T> _Sorted()
        {
            if (fUnsorted)
            {
                var sorted = fSegments.OrderBy(s => s.StartOffset).ToList();
                fSegments.Clear();
                fSegments.AddRange(sorted);
                fUnsorted = false;
            }
            return fSegments;
        }

        private void _OnDocumentChanged(object sender, DocumentChangeEventArgs e)
        {
            foreach (var segment in fSegments)
            {
                int start = e.GetNewOffset(segment.StartOffset, moveAfterInsertion: true);
                int end = e.GetNewOffset(segment.EndOffset, moveAfterInsertion: false);
                segment.StartOffset = start;
                segment.Length = Math.Max(0, end - start);
            }
        }
    }
}
