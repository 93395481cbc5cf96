// Stands in for AvalonEdit's DocumentChangeEventArgs: one replace (insert, remove or both) at an offset.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, string removedText, string insertedText)
        {
            Offset = offset;
            RemovedText = removedText ?? string.Empty;
            InsertedText = insertedText ?? string.Empty;
        }

        public int Offset { get; }
        public string RemovedText { get; }
        public string InsertedText { get; }
        public int RemovalLength => RemovedText.Length;
        public int InsertionLength => InsertedText.Length;

        /// <summary>
        /// Where an offset before the change lies after it. An offset inside the removed text goes
        /// to the change offset; an offset at the change offset moves past inserted text only when
        /// moveAfterInsertion is set (a caret does, the end of a segment does not).
        /// </summary>
        public int GetNewOffset(int offset, bool moveAfterInsertion)
        {
            if (offset < Offset)
                return offset;
            if (offset > Offset + RemovalLength || (offset == Offset + RemovalLength && RemovalLength > 0))
                return offset - RemovalLength + InsertionLength;
            if (offset == Offset && RemovalLength == 0)
                return moveAfterInsertion ? offset + InsertionLength : offset;
            return moveAfterInsertion ? Offset + InsertionLength : Offset;
        }
    }
}
