/*
 * Collects XML-style attributes, each a namespace URI, local name, qualified name, type and value,
 * into an ordered list that can be searched by URI and name, walked in order, or printed.
 * AttributesBuilder fills one such list through overloads that all end in a single upsert keyed on
 * URI and local name. Build hands that same list back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


namespace DalveRo.MD.Dita
{
    /// <summary>
    /// Mutable record for one attribute; the constructor and Update both set all five fields
    /// together.
    /// </summary>
    public sealed class Attribute
    {
        public Attribute(string uri, string name, string qname, string type, string value)
        {
            Update(uri, name, qname, type, value);
        }

        public string Uri { get; private set; }
        public string Name { get; private set; }
        public string QName { get; private set; }
        public string Type { get; private set; }
        public string Value { get; private set; }

        public void Update(string uri, string name, string qname, string type, string value)
        {
            Uri = uri;
            Name = name;
            QName = qname;
            Type = type;
            Value = value;
        }
    }

    public sealed class Attributes : IEnumerable<Attribute>
    {
        public static readonly Attributes Empty = new Attributes();
        private readonly List<Attribute> fAtts = new List<Attribute>();

        public Attributes()
        {
        }

        public Attribute this[string uri, string name]
        {
            // Exact match on both URI and local name, first hit or null; QName and Type are
            // ignored.
            get { return fAtts.FirstOrDefault(att => att.Uri == uri && att.Name == name); }
        }

        /// <summary>
        /// Appends with no duplicate check, so a repeated key is stored twice and the indexer only
        /// ever finds the first.
        /// </summary>
        public void Add(string uri, string name, string qname, string type, string value)
        {
            var c = new Attribute(uri, name, qname, type, value);
            fAtts.Add(c);
        }

        #region IEnumerable<Attribute> Members

        public IEnumerator<Attribute> GetEnumerator()
        {
            return fAtts.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return fAtts.GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            var str = "";
            foreach (var att in fAtts)
            {
                // Attributes a=1 and b=2 give a="1" b="2"; the local name is printed, not QName.
                str += att.Name + "=\"" + att.Value + "\" ";
            }
            return str.TrimEnd();
        }
    }

    public sealed class AttributesBuilder
    {
        private Attributes fAtts = new Attributes();

        public AttributesBuilder()
        {
        }

        public AttributesBuilder(Attributes atts)
        {
            fAtts = atts;
        }

        /// <summary>
        /// Existing key is updated in place, keeping its position; otherwise appended. Returning
        /// this allows chaining.
        /// </summary>
        public AttributesBuilder Add(string uri, string name, string qname, string type, string value)
        {
            var att = fAtts[uri, name];
            if (att == null)
            {
                fAtts.Add(uri, name, qname, type, value);
            }
            else
            {
                att.Update(uri, name, qname, type, value);
            }
            return this;
        }

        public AttributesBuilder Add(string name, string value)
        {
            // Empty URI, qualified name equal to name, type CDATA.
            return Add("", name, name, "CDATA", value);
        }

        public AttributesBuilder Add(string uri, string name, string value)
        {
            return Add(uri, name, name, "CDATA", value);
        }

        public AttributesBuilder Add(QName qname, string value)
        {
            return Add(qname.NamespaceURI, qname.LocalPart, qname.DisplayName, "CDATA", value);
        }

        public AttributesBuilder Add(XmlAttribute attr)
        {
            // A null namespace becomes empty, and a null local name falls back to the full name.
            return Add(attr.NamespaceURI ?? "", attr.LocalName ?? attr.Name, attr.Name, "CDATA", attr.Value);
        }

        public void Add(Attributes atts)
        {
            foreach (var att in atts)
            {
                // Goes through the upsert, so incoming values overwrite same-keyed ones already
                // present.
                Add(att.Uri, att.Name, att.QName, att.Type, att.Value);
            }
        }

        public Attributes Build()
        {
            // Returns the instance being filled, not a copy, so later Add calls still change it.
            return fAtts;
        }

        public static Attributes BuildAtts(DitaClass cls)
        {
            // Produces a list holding only a class attribute.
            return new AttributesBuilder().Add("class", cls.ToString()).Build();
        }
    }
}
