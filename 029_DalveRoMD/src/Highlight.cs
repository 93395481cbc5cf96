/*
 * Applies one named style entry to an AvalonEdit text run. Style runs the foreground, background,
 * typeface, underline and size steps in that order on the same run-properties object. Each step
 * changes the run only when its setting is present; when a VisualProvider converter returns null,
 * the run keeps its current value. Background is applied only for the inline element names in
 * sInlineNames. Magnification scales the size the run already has.
 */
using ICSharpCode.AvalonEdit.Rendering;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Linq;

namespace DalveRo.MD
{
    public class Highlight
    {
        public string Name { get; set; }

        public string Background { get; set; }

        public string Foreground { get; set; }

        public string FontWeight { get; set; }

        public string FontStyle { get; set; }

        public bool Underline { get; set; }

        public void Style(VisualLineElementTextRunProperties trp, double magnify)
        {
            StyleForeground(trp);
            StyleBackground(trp);
            StyleTypeFace(trp);
            StyleTextDecoration(trp);
            Magnify(trp, magnify);
        }

        private void StyleForeground(VisualLineElementTextRunProperties trp)
        {
            var background = VisualProvider.ConvertBrush(Foreground);
            if (background != null)
            {
                trp.SetForegroundBrush(background);
            }
        }

        /// <summary>
        /// Only these inline element names get a background brush; block-level names, or any Name
        /// not in this set, keep the run's existing background even when Background is set.
        /// </summary>
        private static HashSet<string> sInlineNames = new HashSet<string>
        {
            "Emphasis", "StrongEmphasis", "Strikethrough", "Insertion",
            "Link", "Image", "MarkedText", "LinkLabel"
        };

        private void StyleBackground(VisualLineElementTextRunProperties trp)
        {
            if (sInlineNames.Contains(Name))
            {
                var background = VisualProvider.ConvertBrush(Background);
                if (background != null)
                {
                    trp.SetBackgroundBrush(background);
                }
            }
        }

        private void StyleTypeFace(VisualLineElementTextRunProperties trp)
        {
            // The typeface is rebuilt only if at least one of the two strings is non-blank, so an
            // entry with neither leaves the run's typeface object untouched.
            if (!string.IsNullOrWhiteSpace(FontWeight)
                || !string.IsNullOrWhiteSpace(FontStyle))
            {
                Typeface typeface = trp.Typeface;
                // Each part falls back to the run's current value, so with FontWeight "Bold" and
                // FontStyle blank only the weight changes; family, style and stretch are carried
                // over.
                FontWeight fontWeight = VisualProvider.ConvertFontWeight(FontWeight) ?? typeface.Weight;
                FontStyle fontStyle = VisualProvider.ConvertFontStyle(FontStyle) ?? typeface.Style;
                var newTypeface = new Typeface(typeface.FontFamily, fontStyle, fontWeight, typeface.Stretch);
                trp.SetTypeface(newTypeface);
            }
        }

        private void StyleTextDecoration(VisualLineElementTextRunProperties trp)
        {
            if (Underline)
            {
                trp.SetTextDecorations(TextDecorations.Underline);
            }
        }

        private static void Magnify(VisualLineElementTextRunProperties trp, double magnify)
        {
            // NaN means no magnification; any other value multiplies the current size, e.g. 14
            // with 1.5 gives 21, so running this twice on the same run compounds the scale.
            if (!double.IsNaN(magnify))
            {
                trp.SetFontRenderingEmSize(trp.FontRenderingEmSize * magnify);
            }
        }
    }
}
