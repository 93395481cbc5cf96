/*
 * Draws a zigzag underline beneath each non-empty segment in ErrorSegments. The segments come from
 * the caller, and the pen colour follows the theme.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace DalveRo.MD
{
    /// <summary>
    /// Draws a wavy line under each error segment that is in view.
    /// </summary>
    public class SpellCheckBackgroundRenderer : IBackgroundRenderer
    {
        /// <summary>
        /// Red until OnThemeChanged supplies a theme colour.
        /// </summary>
        private Pen fPen = _CreatePen(Brushes.Red);

        public TextSegmentCollection<TextSegment> ErrorSegments { get; set; }

        /// <summary>
        /// Drawn on the selection layer, so the line sits behind the text.
        /// </summary>
        public KnownLayer Layer => KnownLayer.Selection;

        public void OnThemeChanged(Theme theme)
        {
            // Falls back to red when the theme is null or the conversion yields null.
            fPen = _CreatePen(VisualProvider.ConvertBrush(theme?.SpellCheckError) ?? Brushes.Red);
        }

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            // Rectangles can only be computed while the visual lines are valid, so drawing is
            // skipped until then.
            if (ErrorSegments == null || !textView.VisualLinesValid) return;
            foreach (var segment in ErrorSegments.Where(s => s.Length > 0))
            {
                foreach (var rect in BackgroundGeometryBuilder.GetRectsForSegment(textView, segment))
                {
                    var geometry = new StreamGeometry();
                    using (var context = geometry.Open())
                    {
                        var start = rect.BottomLeft;
                        context.BeginFigure(start, false, false);
                        // Points alternate 2 units above and below the bottom edge every 2 units.
                        // For a rectangle 7 wide, points fall at +2, +4 and +6; +8 would pass the
                        // right edge and ends the loop.
                        for (double x = start.X + 2, up = -2; x <= rect.Right; x += 2, up = -up)
                            context.LineTo(new Point(x, start.Y + up), true, false);
                    }
                    // Freezing makes the geometry read-only before it is handed to the drawing
                    // context.
                    geometry.Freeze();
                    drawingContext.DrawGeometry(null, fPen, geometry);
                }
            }
        }

        private static Pen _CreatePen(Brush brush)
        {
            var pen = new Pen(brush, 1);
            pen.Freeze();
            return pen;
        }
    }
}
