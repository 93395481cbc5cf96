// Stands in for AvalonEdit's BackgroundGeometryBuilder: the rectangles (in TextView coordinates)
// that a range of text covers in the visible lines.
using System;
using System.Collections.Generic;
using System.Windows;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public static class BackgroundGeometryBuilder
    {
        public static IEnumerable<Rect> GetRectsForSegment(TextView textView, ISegment segment)
        {
            var result = new List<Rect>();
            foreach (var line in textView.VisualLines)
            {
                int start = Math.Max(segment.Offset, line.StartOffset) - line.StartOffset;
                int end = Math.Min(segment.EndOffset, line.FirstDocumentLine.EndOffset) - line.StartOffset;
                if (segment.Offset > line.FirstDocumentLine.EndOffset || segment.EndOffset < line.StartOffset || start > end)
                    continue;
                result.AddRange(GetRectsFromVisualSegment(textView, line, start, end));
            }
            return result;
        }

        /// <summary>Columns are clamped to the line; an empty line gives a rectangle of width 0.</summary>
        public static IEnumerable<Rect> GetRectsFromVisualSegment(TextView textView, VisualLine line,
            int startVisualColumn, int endVisualColumn)
        {
            int start = Math.Max(0, Math.Min(line.VisualLength, startVisualColumn));
            int end = Math.Max(start, Math.Min(line.VisualLength, endVisualColumn));
            double left = textView.ColumnX(line.FirstDocumentLine, start) - textView.ScrollOffset.X;
            double right = textView.ColumnX(line.FirstDocumentLine, end) - textView.ScrollOffset.X;
            yield return new Rect(left, line.VisualTop - textView.ScrollOffset.Y, right - left, line.Height);
        }
    }
}
