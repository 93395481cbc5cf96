// Stands in for AvalonEdit's TextUtilities: finding caret stops such as word borders.
using System.Windows.Documents;

namespace ICSharpCode.AvalonEdit.Document
{
    public enum CaretPositioningMode
    {
        Normal,
        WordBorder
    }

    public static class TextUtilities
    {
        /// <summary>
        /// The next stop strictly before (Backward) or after (Forward) offset, or -1 if there is
        /// none. Normal stops at every offset; WordBorder where a run of word characters (letters,
        /// digits, '_') starts or ends, and at the document's ends.
        /// </summary>
        public static int GetNextCaretPosition(TextDocument textSource, int offset,
            LogicalDirection direction, CaretPositioningMode mode)
        {
            int step = direction == LogicalDirection.Backward ? -1 : 1;
            int length = textSource.TextLength;
            for (int pos = offset + step; pos >= 0 && pos <= length; pos += step)
            {
                if (mode == CaretPositioningMode.Normal || pos == 0 || pos == length)
                    return pos;
                if (_IsWordPart(textSource.GetCharAt(pos - 1)) != _IsWordPart(textSource.GetCharAt(pos)))
                    return pos;
            }
            return -1;
        }

        private static bool _IsWordPart(char c) => char.IsLetterOrDigit(c) || c == '_';
    }
}
