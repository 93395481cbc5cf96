using System;
using System.Windows;
using ICSharpCode.AvalonEdit.Rendering;
using ICSharpCode.AvalonEdit.Document;

namespace DalveRo.MD
{
    /// <summary>
    /// Start and length of a range in source characters, used by Error.
    /// </summary>
    public class Span
    {
        public Span(int start, int length)
        {
            Start = start;
            Length = length;
        }

        public int Start { get; private set; }
        public int Length { get; private set; }
    }
}
