/*
 * XML serialization model for an Application document: each Schema element holds a Name, a list of
 * link Attribute strings and a list of file Extension strings. XmlApp lists the scheme names and
 * looks up a scheme by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DalveRo.SPO.Common;

namespace DalveRo.SPO.Domain
{
    public sealed class LinkAttributes
    {
        public override string ToString() => Attributes.JoinAll(";");


        [XmlElement(ElementName = "Attribute")]
        public List<string> Attributes { get; set; } = new List<string>();
    }


    public sealed class XmlFileExtensions
    {
        [XmlElement(ElementName = "Extension")]
        public List<string> Extensions { get; set; } = new List<string>();
    }


    public sealed class XmlScheme
    {
        [XmlElement(ElementName = "Name")]
        public String Name { get; set; }


        [XmlElement(ElementName = "LinkAttributes")]
        public LinkAttributes LinkAttributes { get; set; } = new LinkAttributes();


        [XmlElement(ElementName = "XmlFileExtensions")]
        public XmlFileExtensions XmlFileExtensions { get; set; } = new XmlFileExtensions();
    }


    [XmlRoot(ElementName = "Application")]
    public sealed class XmlApp
    {
        /// <summary>
        /// Copies the names into an array on each read, so the result does not change if XmlSchemes
        /// is edited later.
        /// </summary>
        public IEnumerable<string> XmlSchemeNames => XmlSchemes.Select(s => s.Name).ToArray();


        /// <summary>
        /// Exact, case-sensitive match; the first of duplicate names wins and null comes back when
        /// none matches.
        /// </summary>
        public XmlScheme FindXmlScheme(string name) =>
            XmlSchemes.FirstOrDefault(s => s.Name == name);


        [XmlElement(ElementName = "Schema")]
        public List<XmlScheme> XmlSchemes { get; set; } = new List<XmlScheme>();
    }
}
