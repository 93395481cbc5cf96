using DalveRo.Kit.Extensions;

namespace DalveRo.Kit.Cms
{
    /// <summary>
    /// Splits a locator of the form path#anchor into its path and anchor parts.
    /// </summary>
    public sealed class ResourceId
    {
        /// <summary>
        /// A null s throws from Replace before any property is set.
        /// </summary>
        public ResourceId(string s)
        {
            // Care for escapes
            s = s.Replace("&amp;", "&");
            // Value keeps the text after unescaping, untrimmed.
            Value = s;

            // Path and anchor
            var hash = s.IndexOf("#");
            // Without '#', Path is not trimmed, unlike the split case.
            Path = hash >= 0 ? s.Substring(0, hash).Trim() : s;
            Anchor = hash >= 0 ? s.Substring(hash + 1).Trim() : string.Empty;
        }

        /// <summary>
        /// The raw locator (not worked on)
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// The resource itself
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Anchor locator
        /// </summary>
        public string Anchor { get; private set; }

        /// <summary>
        /// Has an anchor (no indication that it's found)
        /// </summary>
        public bool HasAnchor => Anchor.HasValue();

        /// <summary>
        /// Is a valid locator
        /// </summary>
        /// <remarks>Will have a path if documented and/or an anchor if documented</remarks>
        public bool IsValid => Path.HasValue() || Anchor.HasValue();

        /// <summary>
        /// The link to the anchor alone, e.g. "#id1", for a reference into the same document.
        /// </summary>
        public string AnchorLinkValue => $"#{Anchor}";

        /// <summary>
        /// Formats the value as a locator (optionally replaces the path)
        /// </summary>
        public string ToLocatorValue(string path = null)
        {
            // A null or empty path falls back to the parsed Path.
            path = path.HasValue() ? path : Path;
            if (!HasAnchor) return path;
            // "x.xml" with anchor "id1" gives "x.xml#id1".
            return $"{path}#{Anchor}";
        }
    }
}
