using ICSharpCode.AvalonEdit.Document;

namespace DalveRo.MD
{
    /// <summary>
    /// A text to put in place of a segment, handed to the replace commands.
    /// </summary>
    public sealed class TextReplacement
    {
        public TextReplacement(string value, TextSegment location)
        {
            Value = value;
            Location = location;
        }

        public string Value { get; }
        public TextSegment Location { get; }
    }
}
