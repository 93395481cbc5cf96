using System.Linq;
using System.Xml.Linq;

namespace DalveRo.Kit.Extensions
{
    /// <summary>
    /// A placeholder for DalveRo XML property values.
    /// Abstracts problems with the White Space char that occurs sometimes and is an obstacle for searching.
    /// </summary>
    public sealed class XElemValue
    {
        public string Text    { get; private set; } = string.Empty;
        public string Content { get; private set; } = string.Empty;
        public bool   XMPI    { get; private set; }

        /// <summary>
        /// DalveRo "element tag element" (XMPI)
        /// </summary>
        public static XElemValue From(XElement elem)
        {
            if (elem == null) return null;

            var obj = new XElemValue();
            // Elements holding an xm-replace_text child are only flagged; Text and Content stay
            // empty.
            if (elem.Elements().FirstOrDefault(child => child.Name == "xm-replace_text") != null)
            {
                obj.XMPI = true;
            }
            else
            {
                // Whitespace runs are collapsed so searches match regardless of the layout of the
                // stored text.
                obj.Text    = elem.Value.CollapseWhitespaces();
                obj.Content = elem.InnerXML();
            }
            return obj;
        }
    }
}
