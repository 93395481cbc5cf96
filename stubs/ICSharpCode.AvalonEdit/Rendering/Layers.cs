// Stands in for AvalonEdit's rendering interfaces and enums: the layers a background renderer
// draws on, the vertical spots of a line, and the hooks that colour visual lines.
using System.Collections.Generic;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    /// <summary>Drawing order: Background, Selection, Text, Caret.</summary>
    public enum KnownLayer
    {
        Background,
        Selection,
        Text,
        Caret
    }

    public enum VisualYPosition
    {
        LineTop,
        TextTop,
        LineBottom,
        LineMiddle,
        TextBottom,
        TextMiddle,
        Baseline
    }

    public interface IBackgroundRenderer
    {
        KnownLayer Layer { get; }
        void Draw(TextView textView, DrawingContext drawingContext);
    }

    public interface IVisualLineTransformer
    {
        void Transform(ITextRunConstructionContext context, IList<VisualLineElement> elements);
    }

    public interface ITextRunConstructionContext
    {
        TextDocument Document { get; }
        TextView TextView { get; }
        VisualLine VisualLine { get; }
        /// <summary>The text of the given document range.</summary>
        StringSegment GetText(int offset, int length);
    }

    public struct StringSegment
    {
        public StringSegment(string text)
        {
            Text = text;
            Offset = 0;
            Count = text.Length;
        }

        public string Text { get; }
        public int Offset { get; }
        public int Count { get; }
    }
}
