/*
 * Extension helpers for loading, querying, editing, moving and serializing XML, mostly on LINQ to
 * XML types and partly on XmlDocument. Readers tend to turn absent input into empty strings,
 * false, zero, null or empty sequences rather than throwing. Editing helpers return the parent
 * element so calls can be chained: Capture and CaptureMany detach nodes with RemoveFrom and attach
 * them with Collect. SetEV and XMPIElem share one placeholder form, an xm-replace_text processing
 * instruction carrying the element name in brackets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using DalveRo.Log;

namespace DalveRo.Kit.Extensions
{
    public static class XmlExtensions
    {

        public static XDocument LoadXml(this string filepath)
        {
            return LoadXml(filepath, null);
        }

        /// <summary>
        /// Returns null both when the file check fails and when parsing throws. The error goes to
        /// the logger only if one is given.
        /// </summary>
        public static XDocument LoadXml(this string filepath, IXLogger logger)
        {
            if (filepath.FileExists())
            {
                try
                {
                    return XDocument.Load(filepath);
                }
                catch (Exception ex)
                {
                    logger?.Error(ex);
                }
            }
            else
            {
                logger?.Error(new FileNotFoundException("File not found: ", filepath));
            }
            return null;
        }

        public static IEnumerable<XmlElement> XPathSelectElements(this XmlElement elem, string xpath)
        {
            // SelectNodes can yield attributes, text and other node kinds. Only elements are
            // passed on, and lazily, so the query runs on first enumeration.
            var nodes = elem.SelectNodes(xpath);
            foreach (var obj in nodes)
            {
                if (obj is XmlElement elemaux)
                    yield return elemaux;
            }
        }

        public static XElement FindElementIn(this string xpath, XNode node)
        {
            // A null node gives null, and a null xpath is queried as an empty string.
            return node?.XPathSelectElements(xpath ?? string.Empty).FirstOrDefault();
        }

        public static IEnumerable<XElement> FindElementsIn(this string xpath, XNode node)
        {
            // A null node or a null or empty xpath returns an empty array without running any
            // query.
            if (node != null && !string.IsNullOrEmpty(xpath))
            {
                return node.XPathSelectElements(xpath ?? string.Empty);
            }
            return Array.Empty<XElement>();
        }

        public static string InnerXML(this XElement elem)
        {
            // MoveToContent puts the reader on the element, so ReadInnerXml returns its children's
            // markup without its own tags. For <a><b/>x</a> that is the b element followed by x.
            var rdr = elem.CreateReader();
            rdr.MoveToContent();
            return rdr.ReadInnerXml();

        }

        /// <summary>
        /// A null element gives an empty string. Value joins the text of all descendants.
        /// </summary>
        public static string ElemString(this XElement elem, bool collapse = false)
        {
            if (collapse)
            {
                return elem != null ? elem.Value.CollapseWhitespaces().Trim() : string.Empty;
            }
            return elem != null ? elem.Value.Trim() : string.Empty;
        }

        public static string ChildElemString(this XElement elem, string elemName)
        {
            // Only the first direct child with this name is read, and a missing child gives an
            // empty string.
            var subElem = elem.Element(elemName);
            return subElem != null ? subElem.Value.Trim() : string.Empty;
        }

        public static bool ChildElemBool(this XElement elem, string elemName)
        {
            // A missing child or text that bool.TryParse rejects, such as "yes", yields false.
            bool.TryParse(elem.ChildElemString(elemName), out var boolValue);
            return boolValue;
        }

        public static int ChildElemInt(this XElement elem, string elemName)
        {
            // "12" gives 12. Missing text, "abc", or a number too large for int all make TryParse
            // fail and give 0.
            int.TryParse(elem.ChildElemString(elemName), out var intValue);
            return intValue;
        }

        public static T ChildElemEnum<T>(this XElement elem, string elemName) where T : struct
        {
            return elem.ChildElemString(elemName).ToEnum<T>();
        }

        public static string AttrString(this XElement elem, string attrName)
        {
            var attValue = elem.Attribute(attrName);
            return attValue != null ? attValue.Value.Trim() : string.Empty;

        }

        public static bool SameAttrValue(this XElement elem, XElement otherElem, string attrName)
        {
            var attValue = elem.Attribute(attrName);
            var otherAttValue = otherElem.Attribute(attrName);
            // If either element lacks the attribute the result is false, even when both lack it.
            return attValue != null
                && otherAttValue != null
                && attValue.Value.Match(otherAttValue.Value);

        }

        public static string AttributesToXPath(this IEnumerable<string> attNames)
        {
            var aux = attNames.ToList();
            if (aux.Count == 0)
                return string.Empty;
            string xpath = "//*[@" + aux[0];
            for (var j = 1; j < aux.Count; j++)
            {
                xpath += " | @" + aux[j];
            }
            xpath += "]";
            return xpath;
        }

        public static T XmlToObject<T>(this string filepath) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            // The reader is opened outside the try, so a file that cannot be opened throws its own
            // exception. Only deserialization errors are rethrown as an Exception whose message is
            // the original message, two newlines and the path.
            using (var reader = new StreamReader(filepath))
            {
                try
                {
                    return (T)serializer.Deserialize(reader);
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message + Environment.NewLine + Environment.NewLine + filepath);
                }
            }
        }

        public static void ObjectToXml<T>(this string filepath, T obj)
        {
            // The runtime type of obj is used, not T, so a derived object is written with its own
            // type.
            var serializer = new XmlSerializer(obj.GetType());
            var ns = new XmlSerializerNamespaces();
            // An empty prefix bound to an empty namespace keeps the serializer from adding its
            // default namespace declarations to the root.
            ns.Add(string.Empty, string.Empty);
            // StreamWriter on a path overwrites any existing file.
            using (var writer = new StreamWriter(filepath))
            {
                serializer.Serialize(writer, obj, ns);
            }
        }

        public static void ForEachChild(this XElement elem, Action<string> action)
        {
            // Only direct child elements are visited, and only the local name is passed, without
            // namespace.
            foreach (var child in elem.Elements())
            {
                action(child.Name.LocalName);
            }
        }

        public static void ForEachChild(this XElement elem, Action<string, XElement> action)
        {
            foreach (var child in elem.Elements())
            {
                action(child.Name.LocalName, child);
            }
        }

        public static XElement RemoveFrom(this string elemName, XElement fromElem)
        {
            // All descendants are searched, not just children. The first match in document order
            // is detached and returned, or null if there is none.
            var foundElem = fromElem?.Descendants(elemName ?? "").FirstOrDefault();
            foundElem?.Remove();
            return foundElem;
        }

        public static IEnumerable<XElement> RemoveAllFrom(this string elemName, XElement fromElem)
        {
            // ToArray collects the matches before any removal, so the lazy Descendants query is
            // not disturbed by the tree changing.
            var foundElems = fromElem?.Descendants(elemName ?? "").ToArray();
            foundElems.ForEach(elem =>
            {
                elem.Remove();
            });
            return foundElems;
        }

        public static XElement DescendantFrom(this string elemName, XElement fromElem)
        {
            return fromElem?.Descendants(elemName).FirstOrDefault();
        }


        public static XElement Collect(this XElement parentElem, XElement elem)
        {
            // Either argument being null turns this into a no-op that still returns parentElem.
            if (elem != null && parentElem != null)
            {
                parentElem.Add(elem);
            }
            return parentElem;
        }

        public static XElement Capture(this XElement parentElem, string elemName, XElement fromElem, bool pick = true)
        {
            // With pick false nothing is moved and fromElem is left as it was.
            if (!pick)
                return parentElem;
            var foundElem = RemoveFrom(elemName, fromElem);
            return parentElem.Collect(foundElem);
        }
        public static XElement CaptureMany(this XElement parentElem, string elemName, XElement fromElem, bool pick = true)
        {
            if (!pick)
                return parentElem;
            XElement foundElem;
            // Each pass searches fromElem afresh and moves one match to the end of parentElem, so
            // matches arrive in document order until none remain.
            while ((foundElem = RemoveFrom(elemName, fromElem)) != null)
            {
                parentElem.Collect(foundElem);
            }
            return parentElem;
        }

        public static XElement CaptureChildren(this XElement parentElem, XElement fromElem)
        {
            if (fromElem == null || parentElem == null)
                return parentElem;

            // The snapshot is needed because nodes are removed from fromElem during the loop.
            // Text, comments and other nodes are moved as well as elements.
            foreach (var childNode in fromElem.Nodes().ToArray())
            {
                childNode.Remove();
                parentElem.Add(childNode);
            }
            return parentElem;
        }

        public static XElement SetAttr(this XElement elem, string attName, string attValue)
        {
            // Null or empty becomes null, and SetAttributeValue with null removes the attribute
            // instead of writing an empty one.
            if (string.IsNullOrEmpty(attValue))
                attValue = null;
            elem.SetAttributeValue(attName, attValue);
            return elem;
        }

        public static XElement SetAttr(this XElement elem, string attName, int attValue)
        {
            elem.SetAttributeValue(attName, attValue.ToString());
            return elem;
        }

        public static string GetAttr(this XElement elem, string attName)
        {
            if (elem == null || string.IsNullOrEmpty(attName))
                return null;
            // The attribute is matched by local name, ignoring namespace. A null element or empty
            // name gives null, but a missing attribute gives an empty string.
            return elem.Attributes().FirstOrDefault(att => att.Name.LocalName == attName)?.Value ?? string.Empty;
        }

        public static bool HasAttr(this XElement elem, string attName)
        {
            if (elem == null || string.IsNullOrEmpty(attName))
                return false;
            return (elem.Attributes().FirstOrDefault(att => att.Name.LocalName == attName)?.Value).HasValue();
        }

        public static XElement XMPIElem(this string elemName)
        {
            // For "title" this builds an element named title whose only content is an
            // xm-replace_text processing instruction with data "[title]".
            return new XElement(elemName, new XProcessingInstruction("xm-replace_text", "[" + elemName + "]"));
        }

        public static bool HasDescendant(this XElement elem, string elemName, bool fromSelf = false)
        {
            if (elem == null || elemName == null)
                return false;
            // Descendants excludes the element itself, so fromSelf lets the element's own name
            // count.
            if (fromSelf && elem.Name.LocalName == elemName)
                return true;
            return elem.Descendants(elemName).Any();
        }

        public static bool HasDescendant(this XDocument doc, string elemName)
        {
            if (doc == null || elemName == null)
                return false;
            return doc.Descendants(elemName).Any();
        }

        public static string DescendantValue(this XDocument doc, string elemName, bool collapse = true)
        {
            if (doc == null || !elemName.HasValue())
                return string.Empty;
            var value = doc.Descendants(elemName).FirstOrDefault()?.Value ?? string.Empty;
            // Collapsing is the default, and on that path the value is not trimmed here.
            return collapse ? value.CollapseWhitespaces() : value.Trim();
        }

        public static IEnumerable<string> AncestorElemNames(this XElement fromElem)
        {
            if (fromElem == null)
                return Enumerable.Empty<string>();
            var ancestors = new List<string>();
            var elem = fromElem;
            // The list starts with fromElem's own name and climbs to the root. For c in
            // <a><b><c/></b></a> it is c, b, a.
            while (elem != null)
            {
                ancestors.Add(elem.Name.LocalName);
                elem = elem.Parent;
            }
            return ancestors;
        }

        public static void MergeAttrsTo(this XElement elem, XElement toElem, IEnumerable<string> skippedNames = null)
        {
            if (elem == null || toElem == null)
                return;
            skippedNames ??= Enumerable.Empty<string>();
            foreach (var att in elem.Attributes())
            {
                var attName = att.Name;
                // Skipped names are compared by local name, while the existence check on toElem
                // uses the full attribute name.
                if (skippedNames.Contains(attName.LocalName))
                    continue;
                // Attributes toElem already has keep their values. Only missing ones are added.
                if (toElem.Attribute(attName) == null)
                {
                    toElem.Add(att);
                }
            }
        }

        public static void MergeChildAttrsTo(this XElement elem, XElement toElem, string childElemName, IEnumerable<string> skippedNames = null)
        {
            if (elem == null || toElem == null)
                return;
            skippedNames ??= Enumerable.Empty<string>();

            // Only the first direct child with that name on each side is merged. If either side
            // lacks it, nothing happens.
            var subElem = elem.Element(childElemName);
            var toSubElem = toElem.Element(childElemName);
            if (subElem != null && toSubElem != null)
            {
                subElem.MergeAttrsTo(toSubElem, skippedNames);
            }
        }

        public static void MergeDescendantAttrsTo(this XElement elem, XElement toElem, string childElemName, IEnumerable<string> skippedNames = null)
        {
            if (elem == null || toElem == null)
                return;
            skippedNames ??= Enumerable.Empty<string>();
            // Like MergeChildAttrsTo, but the first matching descendant at any depth is used on
            // each side.
            var subElem = elem.Descendant(childElemName);
            var toSubElem = toElem.Descendant(childElemName);
            if (subElem != null && toSubElem != null)
            {
                subElem.MergeAttrsTo(toSubElem, skippedNames);
            }
        }

        public static XElement Descendant(this XElement elem, string elemName)
        {
            return elem?.Descendants(elemName).FirstOrDefault();
        }

        /// <summary>
        /// Remover la etiqueta que encierra a sus contenidos
        /// </summary>
        /// <param name="parentElem"></param>
        public static void Unwrap(this XElement parentElem)
        {
            if (parentElem == null)
            {
                return;
            }
            // The children are snapshotted and detached, then inserted after parentElem in their
            // original order before it is removed. So <b>x<i>y</i></b> becomes x<i>y</i> in the
            // same place. AddAfterSelf needs parentElem to have a parent.
            var nodes = parentElem.Nodes().ToArray();
            nodes.ForEach(nd => nd.Remove());
            parentElem.AddAfterSelf(nodes);
            parentElem.Remove();
        }

        /// <summary>
        /// Remover la etiqueta de los elementos indicados que encierran a sus contenidos
        /// </summary>
        /// <param name="parentElems"></param>
        public static void Unwrap(this IEnumerable<XElement> parentElems)
        {
            if (parentElems == null)
            {
                return;
            }
            foreach (var elem in parentElems)
            {
                Unwrap(elem);
            }
        }

        public static XElement SetEV(this XElement elem, string str)
        {
            // Text given becomes the element's content. Otherwise the content is replaced with the
            // same placeholder that XMPIElem builds.
            if (str.HasValue())
            {
                elem.Value = str;
            }
            else
            {
                var elemName = elem.Name.LocalName;
                var xpi = new XProcessingInstruction("xm-replace_text", "[" + elemName + "]");
                elem.ReplaceNodes(xpi);
            }
            return elem;
        }

        public static string FormatXml(this string xml)
        {
            const string dummyRoot = "<_>";
            const string dummyEndRoot = "</_>";

            // The dummy root lets a fragment with several top-level nodes load as one document.
            xml = dummyRoot + xml + dummyEndRoot;
            var dummyDoc = new XmlDocument();
            dummyDoc.LoadXml(xml);
            var strBuilder = new StringBuilder();
            var settings = new XmlWriterSettings
            {
                Indent = true,
                OmitXmlDeclaration = true
            };
            dummyDoc.Save(XmlWriter.Create(strBuilder, settings));
            // The dummy tags are cut from the indented output and the result is trimmed. The two
            // leading spaces put back the indent that trimming took from the first line.
            var aux = strBuilder.ToString().Replace(dummyRoot, "").Replace(dummyEndRoot, "").Trim();
            return "  " + aux;
        }
    }
}
