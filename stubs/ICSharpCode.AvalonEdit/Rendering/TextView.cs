// Stands in for AvalonEdit's TextView. A plain renderer, not AvalonEdit's: every line has the
// same height, there is no folding or wrapping, tabs show as four spaces, and columns are placed
// with the default font. It builds the visual lines of the visible area, runs the line
// transformers on them, and draws the background renderers, the selection, the text and the caret.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView : FrameworkElement
    {
        private const string TabDisplay = "    ";
        private TextDocument fDocument;
        private List<VisualLine> fVisualLines;
        private ReadOnlyCollection<VisualLine> fVisualLinesView;

        public TextView()
        {
            var transformers = new ObservableCollection<IVisualLineTransformer>();
            transformers.CollectionChanged += (s, e) => Redraw();
            LineTransformers = transformers;
            var renderers = new ObservableCollection<IBackgroundRenderer>();
            renderers.CollectionChanged += (s, e) => InvalidateVisual();
            BackgroundRenderers = renderers;
            ClipToBounds = true;
        }

        public TextDocument Document
        {
            get { return fDocument; }
            set
            {
                if (fDocument != null) fDocument.Changed -= _OnDocumentChanged;
                fDocument = value;
                if (fDocument != null) fDocument.Changed += _OnDocumentChanged;
                Redraw();
            }
        }

        public IList<IVisualLineTransformer> LineTransformers { get; }
        public IList<IBackgroundRenderer> BackgroundRenderers { get; }

        /// <summary>Raised after the visual lines were built again.</summary>
        public event EventHandler VisualLinesChanged;

        public bool VisualLinesValid => fVisualLines != null;

        /// <summary>The lines in view, built on first use after a change.</summary>
        public ReadOnlyCollection<VisualLine> VisualLines
        {
            get
            {
                // The lines are built on demand here. AvalonEdit's getter throws
                // VisualLinesInvalidException while they are invalid, so callers there must call
                // EnsureVisualLines first.
                _EnsureVisualLines();
                return fVisualLinesView;
            }
        }

        /// <summary>The scroll position; visual positions are relative to the document's top left.</summary>
        public Vector ScrollOffset { get; internal set; }

        public double DefaultLineHeight => Math.Ceiling(_FontSize * _FontFamily.LineSpacing);

        internal TextArea Owner { get; set; }
        internal bool ShowLineNumbers { get; set; }

        /// <summary>Left edge of the text, after the line number margin.</summary>
        internal double TextLeft =>
            ShowLineNumbers && fDocument != null ? _Width(new string('9', fDocument.LineCount.ToString().Length)) + 12 : 2;

        public void Redraw()
        {
            fVisualLines = null;
            InvalidateVisual();
        }

        public void Redraw(DispatcherPriority redrawPriority)
        {
            Dispatcher.BeginInvoke(redrawPriority, new Action(Redraw));
        }

        public double GetVisualTopByDocumentLine(int line) => (line - 1) * DefaultLineHeight;

        public DocumentLine GetDocumentLineByVisualTop(double visualTop)
        {
            if (fDocument == null) return null;
            int number = (int)(visualTop / DefaultLineHeight) + 1;
            return fDocument.GetLineByNumber(Math.Max(1, Math.Min(fDocument.LineCount, number)));
        }

        public Point GetVisualPosition(TextViewPosition position, VisualYPosition yPositionMode)
        {
            var line = fDocument.GetLineByNumber(position.Line);
            double top = GetVisualTopByDocumentLine(position.Line);
            // The x value includes TextLeft, the line number margin built into this view. In
            // AvalonEdit, line numbers live in a separate margin of the TextArea, so x there
            // starts at the text.
            double x = TextLeft + _Width(_Expand(fDocument.GetText(line.Offset,
                Math.Max(0, Math.Min(line.Length, position.Column - 1)))));
            double height = DefaultLineHeight;
            switch (yPositionMode)
            {
                case VisualYPosition.LineBottom:
                case VisualYPosition.TextBottom:
                    return new Point(x, top + height);
                case VisualYPosition.LineMiddle:
                case VisualYPosition.TextMiddle:
                    return new Point(x, top + height / 2);
                case VisualYPosition.Baseline:
                    return new Point(x, top + _FontSize * _FontFamily.Baseline);
                default:
                    return new Point(x, top);
            }
        }

        /// <summary>The position at a point given relative to the document's top left, or null past the last line.</summary>
        internal TextViewPosition? GetPosition(Point visualPoint)
        {
            if (fDocument == null || visualPoint.Y < 0) return null;
            int number = (int)(visualPoint.Y / DefaultLineHeight) + 1;
            if (number > fDocument.LineCount) return null;
            var line = fDocument.GetLineByNumber(number);
            string text = fDocument.GetText(line.Offset, line.Length);
            int column = 1;
            double x = TextLeft;
            while (column <= text.Length)
            {
                double next = x + _Width(_Expand(text.Substring(column - 1, 1)));
                if (visualPoint.X < (x + next) / 2) break;
                x = next;
                column++;
            }
            return new TextViewPosition(number, column);
        }

        /// <summary>Size of the whole document in view units, for scrolling.</summary>
        internal Size DocumentSize
        {
            get
            {
                if (fDocument == null) return new Size();
                int longest = fDocument.Lines.Max(l => l.Length);
                return new Size(TextLeft + longest * _Width("W") + 10, fDocument.LineCount * DefaultLineHeight);
            }
        }

        internal double ColumnX(DocumentLine line, int column) =>
            TextLeft + _Width(_Expand(fDocument.GetText(line.Offset, Math.Max(0, Math.Min(line.Length, column)))));

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextElement.FontSizeProperty || e.Property == TextElement.FontFamilyProperty
                || e.Property == TextElement.ForegroundProperty)
            {
                Redraw();
                (Parent as UIElement ?? VisualTreeHelper.GetParent(this) as UIElement)?.InvalidateMeasure();
            }
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            Redraw();
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (fDocument == null) return;
            var lines = VisualLines;
            var offset = ScrollOffset;
            _DrawLayer(dc, KnownLayer.Background);
            var selection = Owner?.Selection;
            if (selection != null && !selection.IsEmpty)
            {
                // The selection is filled with square rectangles of the system highlight colour at
                // 0.4 opacity. AvalonEdit draws it in the TextArea's selection layer, using that
                // area's selection brush and border with rounded corners.
                var brush = new SolidColorBrush(SystemColors.HighlightColor) { Opacity = 0.4 };
                foreach (var rect in BackgroundGeometryBuilder.GetRectsForSegment(this, selection.SurroundingSegment))
                    dc.DrawRectangle(brush, null, rect);
            }
            _DrawLayer(dc, KnownLayer.Selection);
            foreach (var line in lines)
            {
                double y = line.VisualTop - offset.Y;
                if (ShowLineNumbers)
                    dc.DrawText(_Text(line.FirstDocumentLine.LineNumber.ToString(), _Typeface, _FontSize, Brushes.Gray),
                        new Point(2, y));
                foreach (var element in line.Elements)
                {
                    if (element.DocumentLength == 0) continue;
                    var props = element.TextRunProperties;
                    var text = _Text(_Expand(fDocument.GetText(line.StartOffset + element.RelativeTextOffset, element.DocumentLength)),
                        props.Typeface, props.FontRenderingEmSize, props.ForegroundBrush);
                    if (props.TextDecorations != null) text.SetTextDecorations(props.TextDecorations);
                    var origin = new Point(ColumnX(line.FirstDocumentLine, element.RelativeTextOffset) - offset.X, y);
                    if (props.BackgroundBrush != null)
                        dc.DrawRectangle(props.BackgroundBrush, null,
                            new Rect(origin, new Size(text.WidthIncludingTrailingWhitespace, line.Height)));
                    dc.DrawText(text, origin);
                }
            }
            _DrawLayer(dc, KnownLayer.Text);
            // The caret is a steady one-pixel bar, drawn only while the owning TextArea has
            // keyboard focus. AvalonEdit's caret layer makes it blink.
            if (Owner != null && Owner.IsKeyboardFocused)
            {
                var caret = GetVisualPosition(Owner.Caret.Position, VisualYPosition.LineTop) - offset;
                dc.DrawRectangle(TextElement.GetForeground(this), null, new Rect(caret.X, caret.Y, 1, DefaultLineHeight));
            }
            _DrawLayer(dc, KnownLayer.Caret);
        }

        private void _DrawLayer(DrawingContext dc, KnownLayer layer)
        {
            foreach (var renderer in BackgroundRenderers.Where(r => r.Layer == layer).ToArray())
                renderer.Draw(this, dc);
        }

        private void _EnsureVisualLines()
        {
            if (fVisualLines != null) return;
            fVisualLines = new List<VisualLine>();
            fVisualLinesView = new ReadOnlyCollection<VisualLine>(fVisualLines);
            if (fDocument == null) return;
            double height = DefaultLineHeight;
            int first = Math.Max(1, (int)(ScrollOffset.Y / height) + 1);
            int last = Math.Min(fDocument.LineCount, (int)Math.Ceiling((ScrollOffset.Y + ActualHeight) / height));
            var defaults = new VisualLineElementTextRunProperties(_Typeface, _FontSize, TextElement.GetForeground(this));
            for (int number = first; number <= Math.Max(first, last) && number <= fDocument.LineCount; number++)
            {
                var visualLine = new VisualLine(fDocument.GetLineByNumber(number), GetVisualTopByDocumentLine(number),
                    height, defaults.Clone());
                var context = new RunContext(this, visualLine);
                foreach (var transformer in LineTransformers.ToArray())
                    transformer.Transform(context, visualLine.ElementList);
                fVisualLines.Add(visualLine);
            }
            VisualLinesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void _OnDocumentChanged(object sender, DocumentChangeEventArgs e) => Redraw();

        private FontFamily _FontFamily => TextElement.GetFontFamily(this);
        private double _FontSize => TextElement.GetFontSize(this);
        private Typeface _Typeface => new Typeface(_FontFamily, TextElement.GetFontStyle(this),
            TextElement.GetFontWeight(this), TextElement.GetFontStretch(this));

        private static string _Expand(string text) => text.Replace("\t", TabDisplay);

        private double _Width(string text) => _Text(text, _Typeface, _FontSize, Brushes.Black).WidthIncludingTrailingWhitespace;

        private FormattedText _Text(string text, Typeface typeface, double emSize, Brush brush) =>
            new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, emSize,
                brush ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        private sealed class RunContext : ITextRunConstructionContext
        {
            public RunContext(TextView view, VisualLine line)
            {
                TextView = view;
                VisualLine = line;
            }

            public TextDocument Document => TextView.Document;
            public TextView TextView { get; }
            public VisualLine VisualLine { get; }
            public StringSegment GetText(int offset, int length) => new StringSegment(Document.GetText(offset, length));
        }
    }
}
