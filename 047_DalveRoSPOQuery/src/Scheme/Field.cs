/*
 * Describes one list field from its JSON properties and reads further settings lazily from the
 * field's SchemaXml. Each schema-backed getter calls _LoadSchema first, which parses the XML once
 * and keeps the root element in fSchema, shared by all of them. When there is no schema, or it
 * fails to parse, these getters fall back to defaults: false, 1, null, or a UserSource with no
 * groups and scope 0. FillInChoice on taxonomy fields depends on TermSetSource, so both read the
 * same cached element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Metadata;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;

namespace DalveRo.SPO.Query.Scheme
{
    internal sealed class Field : IField
    {
        public string Id { get; set; }

        public string InternalName { get; set; }

        public string DefaultValue { get; set; }

        public string Description { get; set; }

        public bool EnforceUniqueValues { get; set; }

        public string FieldTypeKind { get; set; }

        public FieldType FieldType { get; set; }

        public bool Filterable { get; set; }

        public bool Hidden { get; set; }

        public bool ReadOnlyField { get; set; }

        public bool Required { get; set; }

        public bool Sortable { get; set; }

        public string StaticName { get; set; }

        public string Scope { get; set; }

        public string Title { get; set; }

        public string TypeDisplayName { get; set; }

        public string SchemaXml { get; set; }

        public string Group { get; set; } = string.Empty;

        /// <summary>
        /// Uses Title when it has a value. Otherwise it uses StaticName, or InternalName as a last
        /// resort, and decodes the space and colon escapes. For example, "Due_x0020_Date" becomes
        /// "Due Date".
        /// </summary>
        [JsonIgnore]
        public string DisplayName
        {
            get
            {
                if (Title.HasValue())
                    return Title;

                return (StaticName.HasValue() ? StaticName : InternalName)
                    .Replace("_x0020_", " ")
                    .Replace("_x003A_", ":")
                    .Replace("_x003a_", ":");
            }
        }

        /// <summary>
        /// A field is hidden either by its own flag or by a Group whose name contains "Hidden"
        /// (case-sensitive). A null Group counts as empty, so it does not hide the field.
        /// </summary>
        [JsonIgnore]
        public bool Visible => !Hidden && !(Group ?? string.Empty).Contains("Hidden");

        [JsonIgnore]
        public bool Multiple
        {
            get
            {
                // Each schema-reading getter must load first, because fSchema starts null and is
                // only filled here.
                _LoadSchema();
                if (fSchema != null)
                {
                    var type = fSchema.Attribute("Type").Value;
                    // Multi-choice and multi-user types count as multiple whatever their Mult
                    // attribute says. Other types need Mult to equal "True", case-insensitively.
                    if (type == "MultiChoice")
                        return true;
                    if (type == "UserMulti")
                        return true;

                    var mult = fSchema.Attribute("Mult")?.Value;
                    if (mult == null)
                        return false;

                    return mult.MatchIgnoreCase("True");
                }

                return false;
            }
        }

        [JsonIgnore]
        public bool FillInChoice
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    // Taxonomy fields take their fill-in rule from the term set's Open setting.
                    // When no term set can be resolved, the answer is false.
                    if (fSchema.Attribute("Type").Value.StartsWith("TaxonomyFieldType"))
                        return TermSetSource?.Open ?? false;

                    var fillIn = fSchema.Attribute("FillInChoice")?.Value;
                    if (fillIn == null)
                        return false;

                    return fillIn.MatchIgnoreCase("True");
                }

                return false;
            }
        }

        [JsonIgnore]
        public int NumLines
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    var attr = fSchema.Attribute("NumLines")?.Value;
                    int num;
                    // A missing or unparsable NumLines attribute yields 1, not 0.
                    if (int.TryParse(attr, out num))
                        return num;
                }

                return 1;
            }
        }

        [JsonIgnore]
        public IEnumerable<NamedValue> Choices
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    var values = fSchema.Element("CHOICES")?.Elements("CHOICE");
                    if (values != null)
                        return values.Select(el => new NamedValue(el.Value, el.Value)).ToArray();
                }

                return null;
            }
        }

        [JsonIgnore]
        public NumberSource NumberSource
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    var decimalsValue = fSchema.Attribute("Decimals")?.Value;
                    var maxValue = fSchema.Attribute("Max")?.Value;
                    var minValue = fSchema.Attribute("Min")?.Value;
                    var lcidValue = fSchema.Attribute("LCID")?.Value;
                    string locale = null;
                    var decimals = 0;
                    int decInt;
                    // A Decimals attribute that is present but unparsable leaves decimals at 0.
                    // The decimal branch then builds "F0", not "F".
                    if (int.TryParse(decimalsValue, out decInt))
                        decimals = decInt;

                    if (FieldType == FieldType.Integer)
                    {
                        int? decMin = null;
                        int minDec;
                        if (int.TryParse(minValue, out minDec))
                            decMin = minDec;

                        int? decMax = null;
                        int maxDec;
                        if (int.TryParse(maxValue, out maxDec))
                            decMax = maxDec;

                        // Integer fields use the "D" format with int bounds. Min and Max values
                        // that do not parse as int stay null.
                        var format = "D";
                        if (FieldType == FieldType.Currency)
                        {
                            locale = lcidValue.Locale();
                            format = "C";
                        }

                        return new NumberSource(format, decMin, decMax, locale);
                    }
                    else
                    {
                        // A Min or Max that does not parse leaves that bound open (null). The schema
                        // writes them culture-invariant, e.g. "0.5".
                        decimal? decMin = null;
                        decimal minDec;
                        if (decimal.TryParse(minValue, NumberStyles.Number, CultureInfo.InvariantCulture, out minDec))
                            decMin = minDec;

                        decimal? decMax = null;
                        decimal maxDec;
                        if (decimal.TryParse(maxValue, NumberStyles.Number, CultureInfo.InvariantCulture, out maxDec))
                            decMax = maxDec;

                        // The format depends on Decimals. Decimals="2" gives "F2", and a missing
                        // attribute gives plain "F".
                        var format = decimalsValue == null ? "F" : "F" + decimals;

                        if (FieldType == FieldType.Currency)
                        {
                            locale = lcidValue.Locale();
                            // Currency swaps F for C with the same precision, so Decimals="2"
                            // gives "C2". It also takes the locale from the LCID attribute.
                            format = decimalsValue == null ? "C" : "C" + decimals;
                        }

                        return new NumberSource(format, decMin, decMax, locale);
                    }
                }

                return null;
            }
        }

        [JsonIgnore]
        public LookupSource LookupSource
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    // WebId is optional and may pass through as null, while List and ShowField are
                    // read directly.
                    var web = fSchema.Attribute("WebId")?.Value;
                    var list = fSchema.Attribute("List").Value;
                    var @field = fSchema.Attribute("ShowField").Value;

                    return new LookupSource(web, list, @field);
                }

                return null;
            }
        }

        [JsonIgnore]
        public UserSource UserSource
        {
            get
            {
                // These defaults are returned even when there is no schema, so this getter never
                // yields null.
                var groups = false;
                var org = 0;
                _LoadSchema();
                if (fSchema != null)
                {
                    var sel = fSchema.Attribute("UserSelectionMode")?.Value;
                    if (sel.HasValue())
                        groups = sel.MatchIgnoreCase("PeopleAndGroups");

                    var scope = fSchema.Attribute("UserSelectionScope")?.Value;
                    if (scope.HasValue())
                        org = scope.ToInt();
                }

                return new UserSource(groups, org);
            }
        }

        [JsonIgnore]
        public TermSetSource TermSetSource
        {
            get
            {
                _LoadSchema();
                if (fSchema != null)
                {
                    // A missing ShowField becomes an empty string, not null.
                    var show = fSchema.Attribute("ShowField")?.Value ?? string.Empty;
                    var props = fSchema
                        .Element("Customization")?
                        .Element("ArrayOfProperty")?
                        .Elements("Property");

                    if (props != null)
                    {
                        string sspId = null;
                        string termSetId = null;
                        string open = null;

                        // Reads the properties by name. If a name repeats, the later value
                        // overwrites the earlier one. Unknown names are ignored.
                        foreach (var prop in props)
                        {
                            var name = prop.Element("Name").Value;
                            var val = prop.Element("Value")?.Value;

                            if (name == "SspId")
                                sspId = val;
                            else if (name == "TermSetId")
                                termSetId = val;
                            else if (name == "Open")
                                open = val;
                        }

                        // Both the store id and the term set id must have values, otherwise the
                        // result is null. Open may still be null.
                        if (sspId.HasValue() && termSetId.HasValue())
                            return new TermSetSource(sspId, termSetId, open, show);
                    }
                }

                return null;
            }
        }

        private void _LoadSchema()
        {
            // Parses only while nothing is cached. A parse that throws is swallowed and leaves
            // fSchema null, so the next getter tries to parse again.
            if (fSchema == null && SchemaXml.HasValue())
            {
                try
                {
                    fSchema = XDocument.Parse(SchemaXml)?.Root;
                }
                catch { ;}
            }
        }

        /// <summary>
        /// This is the cached schema root shared by all schema-backed getters, and it is null until
        /// a successful parse.
        /// </summary>
        private XElement fSchema;
    }
}
