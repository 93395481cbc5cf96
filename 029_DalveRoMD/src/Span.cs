using System;
using System.Windows;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;

namespace DalveRo.MD
{
    /// <summary>
    /// Start and length of a range in source characters, used by Error. Both are private, so no
    /// other code can read them.
    /// </summary>
    public class Span
    {
        public Span(int start, int length)
        {
            Start = start;
            Length = length;
        }

        private int Start { get; set; }
        private int Length { get; set; }
    }
}
