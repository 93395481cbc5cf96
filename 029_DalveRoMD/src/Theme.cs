/*
 * Describes the editor's colours, fonts, highlight styles and print settings, loaded from and
 * saved back to a JSON file with Newtonsoft.Json. Load deserializes onto a Theme built by its
 * constructor, so properties absent from the file keep their initializer defaults. FilePath is set
 * only by Load, which ties Save to themes that came from a file.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace DalveRo.MD
{
    /// <summary>
    /// The editor's look: colours, fonts, highlight styles and print settings, read from and
    /// written to a JSON file. A new Theme carries plain defaults, so every style is set.
    /// </summary>
    public sealed class Theme
    {
        /// <summary>
        /// Returns null when the file is missing or cannot be read; the caller falls back to a new
        /// Theme.
        /// </summary>
        public static Theme Load(string path)
        {
            // A missing file yields null rather than a default theme.
            if (!File.Exists(path)) return null;
            try
            {
                // A file whose JSON is the literal null deserializes to null and is replaced by a
                // default Theme.
                var theme = JsonConvert.DeserializeObject<Theme>(File.ReadAllText(path)) ?? new Theme();
                // Recorded so that Save later writes back to the same file.
                theme.FilePath = path;
                return theme;
            }
            catch (Exception ex)
            {
                // Unreadable or malformed JSON is logged through Notify and reported as null, like
                // a missing file.
                Notify.Log(ex);
                return null;
            }
        }

        public void Save()
        {
            // A Theme made with new never has a FilePath, so Save does nothing for it.
            if (string.IsNullOrEmpty(FilePath)) return;
            // Write errors are not caught here; they reach the caller.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        /// <summary>
        /// Kept out of the JSON so the file does not record its own location.
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; private set; }

        public string EditorBackground { get; set; } = "White";
        public string EditorForeground { get; set; } = "Black";
        public string EditorFontFamily { get; set; } = "Consolas";
        public double EditorFontSize { get; set; } = 14;
        public bool EditorShowLineNumbers { get; set; }
        public bool EditorWordWrap { get; set; }

        /// <summary>Colour of the line under misspelled words.</summary>
        public string SpellCheckError { get; set; } = "Red";

        /// <summary>
        /// Default heights shrink from heading 1 to heading 4: 1.6, 1.4, 1.2 and 1.1.
        /// </summary>
        public HeadingStyle Heading1Style { get; set; } = new HeadingStyle { Height = 1.6 };
        public HeadingStyle Heading2Style { get; set; } = new HeadingStyle { Height = 1.4 };
        public HeadingStyle Heading3Style { get; set; } = new HeadingStyle { Height = 1.2 };
        public HeadingStyle Heading4Style { get; set; } = new HeadingStyle { Height = 1.1 };

        /// <summary>
        /// Every highlight has a default with its Name set, so a theme file may omit any of them.
        /// </summary>
        public Highlight HighlightHeading { get; set; } = new Highlight { Name = "Heading", Foreground = "DarkBlue", FontWeight = "Bold" };
        public Highlight HighlightBlockQuote { get; set; } = new Highlight { Name = "BlockQuote", Foreground = "DimGray", Background = "#F4F4F4" };
        public Highlight HighlightBlockCode { get; set; } = new Highlight { Name = "BlockCode", Foreground = "DarkRed", Background = "#F4F4F4" };
        public Highlight HighlightInlineCode { get; set; } = new Highlight { Name = "InlineCode", Foreground = "DarkRed" };
        public Highlight HighlightEmphasis { get; set; } = new Highlight { Name = "Emphasis", FontStyle = "Italic" };
        public Highlight HighlightStrongEmphasis { get; set; } = new Highlight { Name = "StrongEmphasis", FontWeight = "Bold" };
        public Highlight HighlightStrikethrough { get; set; } = new Highlight { Name = "Strikethrough", Foreground = "Gray" };
        public Highlight HighlightInsertion { get; set; } = new Highlight { Name = "Insertion", Underline = true };
        public Highlight HighlightMarkedText { get; set; } = new Highlight { Name = "MarkedText", Background = "Yellow" };
        public Highlight HighlightLink { get; set; } = new Highlight { Name = "Link", Foreground = "Blue" };
        public Highlight HighlightImage { get; set; } = new Highlight { Name = "Image", Foreground = "DarkGreen" };
        public Highlight HighlightLinkLabel { get; set; } = new Highlight { Name = "LinkLabel", Foreground = "DarkCyan" };

        /// <summary>
        /// The print settings are separate from the editor font, so printed output can differ from
        /// the screen.
        /// </summary>
        public string PrintFont { get; set; } = "Consolas";
        public float PrintFontSize { get; set; } = 10;
        public string PrintLeadingFont { get; set; } = "Consolas";
        public float PrintLeadingFontSize { get; set; } = 8;
        public float PrintLeadingGap { get; set; } = 10;
        /// <summary>Margins in millimetres.</summary>
        public int PrintMarginLeft { get; set; } = 20;
        /// <summary>
        /// Like PrintMarginLeft, these defaults are all 20.
        /// </summary>
        public int PrintMarginTop { get; set; } = 20;
        public int PrintMarginRight { get; set; } = 20;
        public int PrintMarginBottom { get; set; } = 20;
    }
}
