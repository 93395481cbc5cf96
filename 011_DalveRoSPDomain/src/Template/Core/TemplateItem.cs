using System.IO;
using System.Runtime.Serialization;
using System.Xml.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Domain.Template.Core {
    /// <summary>
    /// A template identified by its server-relative URL, with a display name defaulting to the file
    /// name without extension, so "/t/Report.dotx" gives "Report". The DataContract members expose
    /// these two values as "name" and "url". Load reads the URL from a ServerRelativeUrl child and
    /// the name from a Name attribute; Save writes the same shape.
    /// </summary>
    [DataContract]
    internal class TemplateItem : ITemplateItem {

        public TemplateItem() {}

        public TemplateItem(string serverRelativeUrl) {
            Name = Path.GetFileNameWithoutExtension(serverRelativeUrl);
            ServerRelativeUrl = serverRelativeUrl;
        }

        #region ITemplateItem Members

        [DataMember(Name = "name")]
        public string Name { get; private set; }

        [DataMember(Name = "url")]
        public string ServerRelativeUrl { get; private set; }

        public bool IsValid {
            get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ServerRelativeUrl); }
        }

        public bool Match(ITemplateItem other) {
            // Only the URL counts, compared exactly and case-sensitively; two items with different
            // names but the same URL match.
            return other != null && ServerRelativeUrl == other.ServerRelativeUrl;
        }

        public static ITemplateItem Load(XElement elem) {
            if (elem.Name == "Item") {
                var element = elem.Element("ServerRelativeUrl");
                if (element != null) {
                    // The stored Name attribute replaces the name derived from the URL; if it
                    // comes back empty, IsValid rejects the item when a category loads it.
                    return new TemplateItem(element.Value) { Name = elem.AttrString("Name") };
                }
            }
            return null;
        }

        public XElement Save() {
            return new XElement("Item",
                new XAttribute("Name", Name),
                new XElement("ServerRelativeUrl", ServerRelativeUrl));
        }

        #endregion
    }
}
