/*
 * Parses and compares DITA class attribute values. The constructor splits the value on whitespace
 * and keeps a single-space form for equality, hashing and ToString. From the last token it derives
 * a matcher, so Matches reports whether another class string contains that token. The factory
 * methods read the class attribute from XML and return null when there is no attribute collection
 * or no class attribute.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace DalveRo.MD.Dita
{
	public sealed class DitaClass
    {
        static Regex WHITESPACE = new Regex(@"\s+", RegexOptions.Compiled);
        /// <summary>
        /// IsValid only records whether the normalised string matches this pattern; nothing in the
        /// class rejects a non-matching value.
        /// </summary>
        static Regex VALID_DITA_CLASS = new Regex(@"(\+|-)\s+(topic|map)/\S+\s+([\S[^/]]+/\S+\s+)*", 
            RegexOptions.Compiled);

        readonly string fStringValue;

        public string Matcher { get; private set; }

        public string LocalName { get; private set; }

        public bool IsValid { get; private set; }

        public DitaClass(string cls)
        {
            string[] segments = WHITESPACE.Split(cls.Trim());
            string last = segments[segments.Length - 1];
            // Example: "- topic/p " splits into "-" and "topic/p", so Matcher is " topic/p " and
            // LocalName is "p"; the surrounding spaces stop " topic/p " from matching inside "
            // topic/ph ".
            Matcher = ' ' + last + ' ';  // because we only match the last segment
            LocalName = last.Substring(last.IndexOf('/') + 1).Trim();
            StringBuilder sb = new StringBuilder();
            foreach (var seg in segments)
            {
                // Each segment gets a trailing space, so the stored string always ends in a space
                // and Matcher's trailing space can match its final token.
                sb.Append(seg).Append(' ');
            }
            fStringValue = sb.ToString();
            IsValid = VALID_DITA_CLASS.IsMatch(fStringValue);
        }

        public static DitaClass Create(XmlAttributeCollection atts)
        {
            return atts != null ? _Create(atts["class"].Value) : null;
        }

        public static DitaClass Create(XmlElement elem)
        {
            string val = elem?.GetAttributeNode("class")?.Value;
            return _Create(val);
        }

        static DitaClass _Create(string cls)
        {
            return cls != null ? new DitaClass(cls) : null;
        }

        public override int GetHashCode()
        {
            return 31 + fStringValue.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (this == obj) return true;
            if (obj == null || GetType() != obj.GetType()) return false;
            return fStringValue.Equals(((DitaClass)obj).fStringValue);
        }

        public override string ToString()
        {
            return fStringValue;
        }

        public bool Matches(DitaClass cls)
        {
            // Example: Matcher " topic/p " is found in "- topic/p mydomain/myp ", so a class whose
            // chain lists this token anywhere matches.
            return cls != null && cls.ToString().Contains(Matcher);
        }

        public bool Matches(string classString)
        {
            return classString != null && classString.Contains(Matcher);
        }

        public bool Matches(XmlAttributeCollection atts)
        {
            return Matches(atts["class"].Value);
        }

        public bool Matches(XmlNode node)
        {
            // Non-element nodes never match, and GetAttribute yields an empty string for an absent
            // class, which contains no matcher.
            return node.NodeType == XmlNodeType.Element && Matches(((XmlElement)node).GetAttribute("class"));
        }
    }
}
