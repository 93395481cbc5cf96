/*
 * Loads XML files and reads elements, child text and attributes from LINQ to XML trees. Loading
 * returns null on a missing file or a load failure and reports the error only when a logger is
 * supplied. The lookup and reader helpers turn missing nodes into null, empty sequences, empty
 * strings or default values instead of throwing. The typed child readers all go through
 * ChildElemString, so values are trimmed before parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DalveRo.Library.Extension
{
  public static class XmlExtensions
  {
    /// <summary>
    /// Callers must check for null, since both the missing-file and the exception paths end at the
    /// final return.
    /// </summary>
    public static XDocument LoadXml(this String filepath, Log.IXLogger logger = null)
    {
      if (filepath.FileExists())
      {
        try
        {
          return XDocument.Load(filepath);
        }
        catch (Exception e)
        {
          if (logger != null)
            logger.Error(e);
        }
      }
      else
      {
        if (logger != null)
          logger.Error(new System.IO.FileNotFoundException("File not found: ", filepath));
      }

      return null;
    }

    public static XElement FindElementIn(this String xpath, XNode node)
    {
      if (node == null)
        return null;

      // A null xpath becomes an empty string; the first match in document order is returned, or
      // null when none matches.
      return node.XPathSelectElements(xpath ?? String.Empty).FirstOrDefault();
    }

    public static IEnumerable<XElement> FindElementsIn(this String xpath, XNode node)
    {
      if (node == null)
        return new XElement[] { };

      return node.XPathSelectElements(xpath ?? String.Empty);
    }

    public static IEnumerable<XElement> FindElementsIn(this XNode node, String xpath)
    {
      return xpath.FindElementsIn(node);
    }

    public static String ElemString(this XElement elem)
    {
      if (elem == null)
        return String.Empty;

      // Value joins the text of all descendants, so nested elements' text is included before
      // trimming.
      return elem.Value.Trim();
    }

    public static String ChildElemString(this XElement elem, String elemName)
    {
      var childElem = elem.Element(elemName);
      if (childElem != null)
        return childElem.Value.Trim();

      return String.Empty;
    }

    public static bool ChildElemBool(this XElement elem, String elemName)
    {
      bool reply;

      var elemString = elem.ChildElemString(elemName);
      // A missing or unparsable child leaves reply false, so absence reads the same as an explicit
      // false.
      bool.TryParse(elemString, out reply);

      return reply;
    }

    public static int ChildElemInt(this XElement elem, String elemName)
    {
      int reply;

      var elemString = elem.ChildElemString(elemName);
      // Unparsable or out-of-range text yields 0, which cannot be told apart from a stored 0.
      int.TryParse(elemString, out reply);

      return reply;
    }

    public static T ChildElemEnum<T>(this XElement elem, String elemName) where T : struct
    {
      var elemString = elem.ChildElemString(elemName);
      return elemString.ToEnum<T>();
    }

    public static String AttrString(this XElement elem, String attrName)
    {
      var attr = elem.Attribute(attrName);
      if (attr != null)
        return attr.Value.Trim();

      return String.Empty;
    }

    public static bool SameAttrValue(this XElement elem, XElement otherElem, String attrName)
    {
      bool reply = false;

      var attr = elem.Attribute(attrName);
      var otherAttr = otherElem.Attribute(attrName);
      // If either element lacks the attribute the result is false, so two missing attributes do
      // not count as equal.
      if (attr != null && otherAttr != null)
      {
        reply = attr.Value.Match(otherAttr.Value);
      }

      return reply;
    }
  }
}
