/*
 * Describes one import schema read from a manifest element: its name, its link attribute names and
 * the file extensions treated as XML. Every schema starts as an unnamed schema that accepts
 * ".xml".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Extension;

namespace DalveRo.SP.Common.Model {
    internal sealed class SpImportSchema : ISpImportSchema {
        private readonly List<string> fLinkAttrNames = new List<string>();

        public SpImportSchema() {
            Name = string.Empty;
            XmlFileExtensions = new [] {".xml"};
        }

        public SpImportSchema(XElement elem) : this () {
            _Initialize(elem);
        }
        

        public IEnumerable<string> XmlFileExtensions { get; private set; }

        public string Name { get; private set; }
        /// <summary>
        /// Names are joined with ';', so "href" and "conref" give "href;conref". With no
        /// LinkAttributes element the result is an empty string.
        /// </summary>
        public string LinkAttrNamesValue { get { return string.Join(";", fLinkAttrNames); } }

        private void _Initialize(XElement elem) {
            var nameElem = elem.Element("Name");
            Name = nameElem == null ? string.Empty : nameElem.ElemString();

            var linkAttrsElem = elem.Element("LinkAttributes");
            if (linkAttrsElem != null) {
                fLinkAttrNames.ReplaceRange(linkAttrsElem.Elements("Attribute").Select(e => e.ElemString()));
            }

            var xmlFileExtsElem = elem.Element("XmlFileExtensions");
            if (xmlFileExtsElem != null) {
                // Each extension gets a leading dot, so "dita" becomes ".dita" and "xml" merges
                // with the default. Distinct is case-sensitive, so "XML" stays as a separate
                // ".XML".
                XmlFileExtensions = XmlFileExtensions.Concat(xmlFileExtsElem.Elements("Extension").Select(e => "." + e.ElemString())).Distinct().ToArray();
            }
        }
    }
}
