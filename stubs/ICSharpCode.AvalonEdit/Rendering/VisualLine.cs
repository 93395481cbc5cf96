// Stands in for AvalonEdit's VisualLine, VisualLineElement and their text run properties: one
// document line as the plain TextView shows it, cut into elements that colorizers restyle.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class VisualLine
    {
        internal VisualLine(DocumentLine line, double visualTop, double height,
            VisualLineElementTextRunProperties defaults)
        {
            FirstDocumentLine = line;
            VisualTop = visualTop;
            Height = height;
            ElementList = new List<VisualLineElement> { new VisualLineElement(0, line.Length, defaults) };
            Elements = new ReadOnlyCollection<VisualLineElement>(ElementList);
        }

        internal List<VisualLineElement> ElementList { get; }

        /// <summary>No folding or wrapping here: a visual line is one document line.</summary>
        public DocumentLine FirstDocumentLine { get; }
        public DocumentLine LastDocumentLine => FirstDocumentLine;
        public int StartOffset => FirstDocumentLine.Offset;
        public int VisualLength => FirstDocumentLine.Length;
        public double VisualTop { get; }
        public double Height { get; }
        public ReadOnlyCollection<VisualLineElement> Elements { get; }
    }

    public class VisualLineElement
    {
        internal VisualLineElement(int relativeTextOffset, int documentLength,
            VisualLineElementTextRunProperties properties)
        {
            RelativeTextOffset = relativeTextOffset;
            DocumentLength = documentLength;
            TextRunProperties = properties;
        }

        /// <summary>Offset from the start of the visual line.</summary>
        public int RelativeTextOffset { get; internal set; }
        public int DocumentLength { get; internal set; }
        /// <summary>
        /// This is always equal to DocumentLength here. In AvalonEdit, an element that stands for
        /// generated content, such as a folding marker, can have a visual length that differs from
        /// its document length.
        /// </summary>
        public int VisualLength => DocumentLength;
        public VisualLineElementTextRunProperties TextRunProperties { get; }

        /// <summary>Cuts this element at a visual-line-relative offset; returns the second part.</summary>
        internal VisualLineElement Split(int relativeOffset)
        {
            var second = new VisualLineElement(relativeOffset, RelativeTextOffset + DocumentLength - relativeOffset,
                TextRunProperties.Clone());
            DocumentLength = relativeOffset - RelativeTextOffset;
            return second;
        }
    }

    public class VisualLineElementTextRunProperties
    {
        internal VisualLineElementTextRunProperties(Typeface typeface, double emSize, Brush foreground)
        {
            Typeface = typeface;
            FontRenderingEmSize = emSize;
            ForegroundBrush = foreground;
        }

        public Typeface Typeface { get; private set; }
        public double FontRenderingEmSize { get; private set; }
        public Brush ForegroundBrush { get; private set; }
        public Brush BackgroundBrush { get; private set; }
        public TextDecorationCollection TextDecorations { get; private set; }

        public void SetTypeface(Typeface value) => Typeface = value;
        public void SetFontRenderingEmSize(double value) => FontRenderingEmSize = value;
        public void SetForegroundBrush(Brush value) => ForegroundBrush = value;
        public void SetBackgroundBrush(Brush value) => BackgroundBrush = value;
        public void SetTextDecorations(TextDecorationCollection value) => TextDecorations = value;

        internal VisualLineElementTextRunProperties Clone() => (VisualLineElementTextRunProperties)MemberwiseClone();
    }
}
