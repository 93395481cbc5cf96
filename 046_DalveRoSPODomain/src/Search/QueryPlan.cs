/*
 * Saved search query that round-trips through XmlSerializer as a Query element, holding the site,
 * web and list it targets, a raw Where element, an optional KQL string, filter conditions, display
 * fields and sort fields. FilePath stays out of the XML and gives the plan its Name and its
 * new-or-saved state. LoadWhere parses Where text and records parse failures in Error instead of
 * throwing, and the IQueryPlan members expose the lists as read-only sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Fields;

namespace DalveRo.SPO.Domain.Search
{
    /// <summary>
    /// Query plan for search queries.
    /// </summary>
    [XmlRoot(ElementName = "Query")]
    public sealed class QueryPlan : DataBag<QueryPlan>, IQueryPlan
    {
        /// <summary>
        /// Gives every plan an empty Where element right after construction; XmlSerializer replaces
        /// it when the XML carries one.
        /// </summary>
        public QueryPlan()
        {
            LoadWhere();
        }

        [XmlIgnore]
        public string FilePath { get; set; } = string.Empty;

        [XmlIgnore]
        public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(FilePath); } }

        [XmlIgnore]
        public bool IsNew { get { return !FilePath.HasValue(); } }

        [XmlIgnore]
        public Exception Error { get; private set; }

        [XmlElement(ElementName = "Site")]
        public string SiteUrl { get; set; }

        [XmlElement(ElementName = "Web")]
        public string WebUrl { get; set; }

        [XmlElement(ElementName = "ListId")]
        public string ListId { get; set; }

        [XmlElement(ElementName = "List")]
        public string ListUrl { get; set; }

        /// <summary>
        /// Shared defaults to true, which makes Select accept the plan for any list.
        /// </summary>
        [XmlAttribute(AttributeName = "Shared")]
        public bool IsShared { get; set; } = true;

        [XmlAttribute(AttributeName = "Templated")]
        public bool IsTemplate { get; set; }

        [XmlElement(ElementName = "Recursive")]
        public bool Recursive { get; set; } = true;

        [XmlElement(ElementName = "RowLimit")]
        public int RowLimit { get; set; } = Constants.RowLimit;

        [XmlElement(ElementName = "Where")]
        public XmlElement Where { get; set; }

        /// <summary>
        /// Only element children count, so text or comments inside Where do not:
        /// &lt;Where&gt;&lt;/Where&gt; gives false, while &lt;Where&gt;&lt;Eq/&gt;&lt;/Where&gt;
        /// gives true.
        /// </summary>
        public bool ShouldSerializeWhere()
        {
            if (Where != null)
            {
                var children = Where.ChildNodes;
                foreach (var i in Enumerable.Range(0, children.Count))
                {
                    if (children[i].NodeType == XmlNodeType.Element)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        [XmlElement(ElementName = "KQL")]
        public string KQL { get; set; } = string.Empty;

        [XmlArray(ElementName = "Filters")]
        public List<Condition> Conditions { get; set; } = new List<Condition>();

        IEnumerable<ICondition> IQueryPlan.Conditions
        {
            get { return Conditions; }
        }

        IEnumerable<IQueryField> IQueryPlan.ConditionFields
        {
            get
            {
                // ToArray takes a snapshot of the condition fields at the moment of the call.
                return Conditions
                    .Select(condi => condi.Field)
                    .ToArray();
            }
        }

        [XmlArray(ElementName = "DisplayFields")]
        public List<QueryField> DisplayFields { get; set; } = new List<QueryField>();

        IEnumerable<IQueryField> IQueryPlan.DisplayFields
        {
            get { return DisplayFields; }
        }

        [XmlArray(ElementName = "SortableFields")]
        public List<SortableField> SortableFields { get; set; } = new List<SortableField>();

        IEnumerable<ISortableField> IQueryPlan.OrderFields
        {
            get { return SortableFields; }
        }

        public bool HasUserDefinedWhere
        {
            get { return ShouldSerializeWhere(); }
        }

        /// <summary>
        /// Determines whether the query has either criteria or user-defined where in XML.
        /// </summary>
        public bool HasUserDefinedCaml
        {
            get { return Conditions.IsEmpty() == false || ShouldSerializeWhere(); }
        }

        public bool HasKQL
        {
            // Null becomes empty and whitespace is trimmed first, so a KQL made only of spaces
            // counts as no KQL.
            get { return (KQL ?? string.Empty).Trim().HasValue(); }
        }

        public bool Select(string listId)
        {
            // Shared plans match every list; other plans need ListId to match listId through
            // MatchGuid.
            return IsShared || ListId.MatchGuid(listId);
        }

        public bool HasPath(string fp)
        {
            return FilePath.MatchPath(fp);
        }

        public void Save()
        {
            FilePath.ObjectToXml(this);
        }

        public void LoadWhere(string xml = null)
        {
            string defaultXml = "<Where></Where>";

            // Calling with no argument, as the constructor does, resets Where to an empty element.
            xml = xml ?? defaultXml;

            var doc = new XmlDocument();

            // Only XmlException is caught: on malformed XML the exception is kept in Error and
            // Where falls back to the empty default element, so callers check Error instead of
            // catching, and a successful parse clears any earlier Error.
            try
            {
                doc.LoadXml(xml);
                this.Error = null;
            }
            catch (XmlException err)
            {
                this.Error = err;
                doc.LoadXml(defaultXml);
            }

            this.Where = doc.DocumentElement;
        }
    }
}
