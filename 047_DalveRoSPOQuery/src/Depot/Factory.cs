/*
 * Turns SharePoint client objects (webs, lists, items, folders, files, recycle-bin entries, users,
 * fields, content types and views) into the program's own data, schema and session objects, and
 * builds typed property sets from item field values. Item values pass through Collect, which
 * flattens lookup, user, URL, taxonomy and date values into strings. Taxonomy values, whether
 * typed client objects or raw dictionaries, are normalized into terms by _GetTaxonomyFieldValue.
 * The property-set path picks a property class from each field's type and attaches lookup or user
 * choice lists. The settings given at construction decide whether dates are shown in local time or
 * in UTC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using Microsoft.SharePoint.Client;
using DalveRo.SPO.Common;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.SPO.Query.Scheme;
using DalveRo.SPO.SharePoint;
using DalveRo.SPO.Domain.RecycleBin;
using DalveRo.SPO.Domain.Settings;
using Field = DalveRo.SPO.Query.Scheme.Field;
using ContentType = DalveRo.SPO.Query.Scheme.ContentType;
using View = DalveRo.SPO.Query.Scheme.View;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;

namespace DalveRo.SPO.Query.Depot
{
    /// <summary>
    /// Serves two factory interfaces at once: the flat key/value CmsData path and the typed schema,
    /// property and session objects. It holds no state apart from the settings.
    /// </summary>
    internal sealed class Factory : IFactory, ICmsDataFactory
    {
        /// <summary>
        /// Read only by Collect, through the item overload, to choose local or UTC output for date
        /// values.
        /// </summary>
        private ISettings fSettings;

        public Factory(ISettings settings)
        {
            fSettings = settings;
        }

        #region ICmsDataFactory

            /// <summary>
            /// Copies fixed web properties into CmsData. Each property read here has to be loaded
            /// by the client context before the call.
            /// </summary>
            public ICmsData Create(Web web)
            {
                var data = new CmsData();
                data.Add("Id", web.Id);
                data.Add("Title", web.Title);
                data.Add("Description", web.Description);
                data.Add("RecycleBinEnabled", web.RecycleBinEnabled);
                data.Add("ServerRelativeUrl", web.ServerRelativeUrl);

                // The parent keys are added only when ServerObjectIsNull is explicitly false. A
                // null (unknown) value is skipped the same way as a missing parent, so a root web
                // ends up without ParentWeb.Id or ParentWebUrl.
                var parentWeb = web?.ParentWeb;
                if (parentWeb != null && parentWeb.ServerObjectIsNull == false)
                {
                    data.Add("ParentWeb.Id", parentWeb.Id);
                    data.Add("ParentWebUrl", parentWeb.ServerRelativeUrl);
                }

                return data;
            }

            /// <summary>
            /// ToArray runs the mapping at once, so every web is converted exactly once and the
            /// result no longer depends on the client collection.
            /// </summary>
            public IEnumerable<ICmsData> Create(WebCollection webs)
            {
                return webs
                    .Select(web => Create(web))
                    .ToArray();
            }

            /// <summary>
            /// Builds the list record. RootFolder and ParentWeb are nested objects, so both must be
            /// loaded along with the list or these reads fail.
            /// </summary>
            public ICmsData Create(List list)
            {
                var data = new CmsData();
                data.Add("BaseType", list.BaseType);
                data.Add("Description", list.Description);
                data.Add("DocumentTemplateUrl", list.DocumentTemplateUrl);
                data.Add("DraftVersionVisibility", list.DraftVersionVisibility);
                data.Add("EnableAttachments", list.EnableAttachments);
                data.Add("EnableFolderCreation", list.EnableFolderCreation);
                data.Add("EnableMinorVersions", list.EnableMinorVersions);
                data.Add("EnableVersioning", list.EnableVersioning);
                data.Add("ForceCheckout", list.ForceCheckout);
                data.Add("Id", list.Id);
                data.Add("ImageUrl", list.ImageUrl);
                data.Add("IsCatalog", list.IsCatalog);
                data.Add("IsPrivate", list.IsPrivate);
                data.Add("IsSiteAssetsLibrary", list.IsSiteAssetsLibrary);
                data.Add("ItemCount", list.ItemCount);
                data.Add("RootFolder.ServerRelativeUrl", list.RootFolder.ServerRelativeUrl);
                data.Add("ParentWeb.Id", list.ParentWeb.Id);
                data.Add("ParentWebUrl", list.ParentWebUrl);
                data.Add("Title", list.Title);

                return data;
            }

            /// <summary>
            /// Adds a SiteUrl key on top of the plain list record, so every list in a collection
            /// carries the site it came from.
            /// </summary>
            public ICmsData Create(List list, string siteUrl)
            {
                var data = Create(list) as CmsData;
                data.Add("SiteUrl", siteUrl);
                return data;
            }

            public IEnumerable<ICmsData> Create(ListCollection lists, string siteUrl)
            {
                return lists
                    .Select(list => Create(list, siteUrl))
                    .ToArray();
            }

            /// <summary>
            /// Copies every field value of the item through Collect first. The list context keys
            /// (parent web, root folder, ListId) are then added after the item's own values.
            /// </summary>
            public ICmsData Create(List list, ListItem item, IEnumerable<string> fields)
            {
                var data = new CmsData();

                item.FieldValues.ForEach(kv => Collect(kv, data, fSettings));  
                data.Add("ParentWeb.Id", list.ParentWeb.Id); 
                data.Add("ParentWebUrl", list.ParentWebUrl);
                data.Add("RootFolder.ServerRelativeUrl", list.RootFolder.ServerRelativeUrl);
                data.Add("ListId", list.Id);

                return data;
            }

            // to be used in other related ori factories
            public static void Collect(KeyValuePair<string, object> kv, CmsData data, ISettings settings)
            {
                // A null here means no conversion matched, and the raw value is stored as it is at
                // the end.
                string rawString = null;

                // The type tests run in a fixed order and only the first match converts the value.
                // Multi-valued shapes (string arrays, lookup arrays, term collections) are joined
                // with ';', so a two-choice value becomes "A;B".
                var arrString = kv.Value as string[];
                if (arrString != null)
                    rawString = arrString.JoinAll(";");
                else
                {
                    var lookup = kv.Value as FieldLookupValue;
                    if (lookup != null)
                        rawString = lookup.LookupValue;
                    else
                    {
                        var arrLookup = kv.Value as FieldLookupValue[];
                        if (arrLookup != null)
                            rawString = arrLookup
                                .Select(lp => lp.LookupValue)
                                .JoinAll(";");
                        else
                        {
                            var user = kv.Value as FieldUserValue;
                            if (user != null)
                                rawString = user.LookupValue;
                            else
                            {
                                var url = kv.Value as FieldUrlValue;
                                if (url != null)
                                    rawString = url.Url;
                                else
                                {
                                    var tax = kv.Value as Microsoft.SharePoint.Client.Taxonomy.TaxonomyFieldValue;
                                    if (tax != null)
                                        rawString = _GetTaxonomyFieldValue(tax)?.FirstOrDefault()?.Name ?? string.Empty;
                                    else
                                    {
                                        var taxes = kv.Value as Microsoft.SharePoint.Client.Taxonomy.TaxonomyFieldValueCollection;
                                        if (taxes != null)
                                            rawString = _GetTaxonomyFieldValue(taxes)
                                                .Select(t => t.Name)
                                                .JoinAll(";");
                                        else
                                        {
                                            // For dates, a UTC value becomes local time when
                                            // DisplayLocalTimeEnabled is on. Any non-UTC value
                                            // (Local or Unspecified) becomes UTC when it is off,
                                            // and .NET treats Unspecified as local for that
                                            // conversion. For example, with a +2 hour offset and
                                            // the setting on, a UTC value moves two hours later.
                                            // It is then written with the invariant culture, so
                                            // the output pattern does not depend on the machine's
                                            // locale.
                                            if (kv.Value is DateTime)
                                            {
                                                var date = (DateTime)kv.Value;
                                                if (date.Kind == DateTimeKind.Utc && settings.DisplayLocalTimeEnabled)
                                                    date = date.ToLocalTime();
                                                if (date.Kind != DateTimeKind.Utc && !settings.DisplayLocalTimeEnabled)
                                                    date = date.ToUniversalTime();

                                                rawString = date.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Values no branch recognized (numbers, booleans, GUIDs, null) are stored as the
                // original object, not as a string.
                data.Add(kv.Key, rawString ?? kv.Value);
            }

            /// <summary>
            /// Maps each item eagerly with ToArray, sharing the same list context and field list.
            /// </summary>
            public IEnumerable<ICmsData> Create(List list, ListItemCollection items, IEnumerable<string> fields)
            {
                return items
                    .Select(item => Create(list, item, fields))
                    .ToArray();
            }

            /// <summary>
            /// Folders and files reuse the item overload through their backing list item, so
            /// ListItemAllFields must be loaded first.
            /// </summary>
            public ICmsData Create(List list, Folder folder, IEnumerable<string> fields)
            {
                return Create(list, folder.ListItemAllFields, fields);
            }

            public ICmsData Create(List list, File file, IEnumerable<string> fields)
            {
                return Create(list, file.ListItemAllFields, fields);
            }

        #endregion

        #region IFactory - ICmsDataFactory

            /// <summary>
            /// Recycle-bin entries are wrapped directly; RecycledItem reads what it needs from the
            /// client object.
            /// </summary>
            public IRecycledItem Create(RecycleBinItem item)
            {
                return new RecycledItem(item);
            }

            /// <summary>
            /// Chooses the attribute names to keep from the object's base type: web, library or
            /// folder. Any other type returns null, so no session data exists for it.
            /// </summary>
            public object CreateSessionData(ICmsObject cmsObj)
            {
                switch (cmsObj.BaseType)
                {
                    case CmsType.Web:
                        return _CreateSessionData(cmsObj, SP.WebSessionAtts);

                    case CmsType.DocumentLibrary:
                    case CmsType.OtherLibrary:
                        return _CreateSessionData(cmsObj, SP.ListSessionAtts);

                    case CmsType.Folder:
                    case CmsType.Subfolder:
                        return _CreateSessionData(cmsObj, SP.FolderSessionAtts);

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Each attribute value is read through the object's indexer into a string dictionary.
            /// A repeated attribute name in the list would make Dictionary.Add throw.
            /// </summary>
            private static object _CreateSessionData(ICmsObject cmsObj, IEnumerable<string> atts)
            {
                var data = new Dictionary<string, string>();
                atts.ForEach(att => data.Add(att, cmsObj[att]));
                return data;
            }

            /// <summary>
            /// Goes through dynamic so that the Session.Create overload is chosen at run time from
            /// the actual type of data, such as the string dictionary built by CreateSessionData.
            /// </summary>
            public ISession CreateSession(object data)
            {
                dynamic dynData = data;
                return Session.Create(dynData);
            }

        #endregion

        public Domain.Cms.CmsUser Create(User user)
        {
            return new CmsUser(user.UserId.NameId, user.LoginName, user.Title);
        }

        /// <summary>
        /// Copies the field definition into the schema Field, and turns the type name into the
        /// string FieldTypeKind.
        /// </summary>
        public Field Create(Microsoft.SharePoint.Client.Field spField)
        {
            Field field = new Field()
            {
                Id = spField.Id.ToString(),
                InternalName = spField.InternalName,
                DefaultValue = spField.DefaultValue,
                Description = spField.Description,
                EnforceUniqueValues = spField.EnforceUniqueValues,
                FieldTypeKind = spField.FieldTypeKind.ToString(),
                FieldType = spField.TypeAsString.StartsWith("TaxonomyFieldType") ? FieldType.Taxonomy : (FieldType)spField.FieldTypeKind,
                Filterable = spField.Filterable,
                Group = spField.Group,
                Hidden = spField.Hidden,
                ReadOnlyField = spField.ReadOnlyField,
                Required = spField.Required,
                Sortable = spField.Sortable,
                StaticName = spField.StaticName,
                Scope = spField.Scope,
                Title = spField.Title,
                TypeDisplayName = spField.TypeDisplayName
            };

            // Schema XML is kept only for editable, visible fields. A field that is read-only,
            // hidden, or whose group contains "Hidden" (case-sensitive, for example "_Hidden") is
            // returned with SchemaXml left unset.
            bool readOnlyOrHidden = spField.ReadOnlyField || spField.Hidden || (spField.Group ?? string.Empty).Contains("Hidden");
            if (!readOnlyOrHidden)
            {
                field.SchemaXml = spField.SchemaXml;
            } 
            
            return field;
        }

        public ContentType Create(Microsoft.SharePoint.Client.ContentType spContentType)
        {
            return new ContentType()
            {
                Id = spContentType.StringId,
                Name = spContentType.Name,
                Group = spContentType.Group,
                SchemaXml = spContentType.SchemaXml
            };
        }

        /// <summary>
        /// The view's SchemaXml comes from its ViewFields collection, not from the view itself.
        /// Fields holds the field names listed in that collection.
        /// </summary>
        public View Create(Microsoft.SharePoint.Client.View spView)
        {
            return new View()
            {
                Id = spView.Id.ToString(),
                Title = spView.Title,
                IsDefault = spView.DefaultView,
                SchemaXml = spView.ViewFields.SchemaXml,
                ViewQuery = spView.ViewQuery,
                Fields = spView.ViewFields.ToArray()
            };
        }

        /// <summary>
        /// Reads the raw value of the named field from the item and normalizes it. The result can
        /// be null when the value is not taxonomy-shaped.
        /// </summary>
        public IEnumerable<ITaxTerm> GetTaxonomyFieldValue(ListItem item, string internalName)
        {
            return _GetTaxonomyFieldValue(item[internalName]);
        }

        /// <summary>
        /// Handles three shapes in order: a typed term collection, a typed single term, and a
        /// JSON-style dictionary marked by "_ObjectType_". Anything else returns null.
        /// </summary>
        private static IEnumerable<ITaxTerm> _GetTaxonomyFieldValue(object fieldValue)
        {
            var tfValueCollection = fieldValue as Microsoft.SharePoint.Client.Taxonomy.TaxonomyFieldValueCollection;
            if (tfValueCollection != null)
                return tfValueCollection
                    .ToList()
                    .Select(t => _CreateTaxTerm(t))
                    .ToArray();

            var tfValue = fieldValue as Microsoft.SharePoint.Client.Taxonomy.TaxonomyFieldValue;
            if (tfValue != null)
                return new[] { _CreateTaxTerm(tfValue) };

            var raw = fieldValue as Dictionary<string, object>;
            if (raw != null)
            {
                if (raw.ContainsKey("_ObjectType_") && raw.ContainsKey("_Child_Items_") && // Assume tfValueCollection.
                    raw["_ObjectType_"].Equals("SP.Taxonomy.TaxonomyFieldValueCollection"))
                {
                    // Type casting is okay here.
                    var child_items = raw["_Child_Items_"] as object[];

                    // Each child goes through the dictionary converter, so a child that lacks the
                    // expected keys adds a null entry here instead of being skipped.
                    var list = new List<ITaxTerm>();
                    foreach (var item in child_items)
                    {
                        list.Add(_CreateTaxTerm(item));
                    }

                    return list.ToArray();
                }

                // Assume tfValue.
                var term = _CreateTaxTerm(fieldValue);
                if (term != null)
                    return new[] { term };
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the GUID from the term's string form. The Guid constructor throws a
        /// FormatException if that string is not a valid GUID.
        /// </summary>
        private static TaxTerm _CreateTaxTerm(Microsoft.SharePoint.Client.Taxonomy.TaxonomyFieldValue value)
        {
            return new TaxTerm()
            {
                Id = new Guid(value.TermGuid.ToString()),
                Name = value.Label,
            };
        }

        /// <summary>
        /// The dictionary must carry "_ObjectType_" equal to the single-term type name, plus
        /// TermGuid and Label. Otherwise null is returned.
        /// </summary>
        private static TaxTerm _CreateTaxTerm(object rawTaxValue)
        {
            var raw = rawTaxValue as Dictionary<string, object>;

            if (raw != null && 
                raw.ContainsKey("_ObjectType_") && raw.ContainsKey("TermGuid") && raw.ContainsKey("Label") && 
                raw["_ObjectType_"].Equals("SP.Taxonomy.TaxonomyFieldValue"))
                return new TaxTerm()
                {
                    Name = raw["Label"].ToString(),
                    Id = new Guid(raw["TermGuid"].ToString()),
                };

            return null;
        }

        /// <summary>
        /// Builds one property per field value. Values whose property comes back null, which
        /// happens for fields marked not visible, are left out of the set. The content types are
        /// applied after all values have been added.
        /// </summary>
        public IPropertySet Create(Dictionary<string, object> fieldValues, AllFields allFields, IDictionary<string, IEnumerable<Kit.Models.NamedValue>> lookups, UserGroups userGroups)
        {
            var ps = new PropertySet();

            foreach (var kv in fieldValues)
            {
                var property = _CreateAll(kv, allFields, lookups, userGroups);
                if (property != null)
                    ps.Add(property);
            }

            ps.SetContentTypes(allFields.ContentType, allFields.ContentTypes);

            return ps;
        }

        /// <summary>
        /// Looks the key up in the field catalog. A value with no matching field definition becomes
        /// a plain text property carrying its raw name.
        /// </summary>
        private IProperty _CreateAll(KeyValuePair<string, object> kv, AllFields fields, IDictionary<string, IEnumerable<Kit.Models.NamedValue>> lookups, UserGroups userGroups)
        {
            string name = kv.Key;
            object value = kv.Value;
            // the field may have dup. title such like "View".
            IField field = fields[kv.Key];

            if (field != null)
                return _Create(name, value, field, lookups, userGroups);
            else
                return _Create(name, value);
            
        }

        /// <summary>
        /// The returned null is how the caller knows to drop the field.
        /// </summary>
        private IProperty _Create(string name, object value, IField field, IDictionary<string, IEnumerable<Kit.Models.NamedValue>> lookups, UserGroups userGroups)
        {
            // make it invisible.
            if (!field.Visible)
                return null;

            // The property class follows the field type. Computed and Currency values are sniffed
            // by _CreateSimple, and taxonomy values are first normalized into terms. Unlisted
            // types fall back to a name/value text property.
            switch (field.FieldType)
            {
                case FieldType.Boolean:
                    return new BooleanProperty(value, field);

                case FieldType.Computed:
                    return _CreateSimple(value, field);

                case FieldType.Choice:
                case FieldType.MultiChoice:
                    return new ChoiceProperty(value as string, field);

                case FieldType.Currency:
                    return _CreateSimple(value, field); 

                case FieldType.Number:
                    return new NumberProperty(value, field);

                case FieldType.DateTime:
                    return new DateTimeProperty(value, field);

                case FieldType.Text:
                    return new TextProperty(value, field);

                case FieldType.Counter:
                    return new IntegerProperty(value, field);

                case FieldType.Taxonomy:
                    return _CreateTaxonomyProperty(_GetTaxonomyFieldValue(value), field);

                case FieldType.Lookup:
                    return _CreateLookupProperty(value, field, lookups);

                case FieldType.ModStat:
                    return new ChoiceProperty(value, field);

                case FieldType.Note:
                    return new TextProperty(value, field);

                case FieldType.Integer:
                    return new NumberProperty(value, field);

                case FieldType.Guid:
                    return new TextProperty(value, field);

                case FieldType.User:
                    return _CreateUserProperty(value, field, userGroups);

                case FieldType.URL:
                    return new UrlProperty(value, field);

                default:
                    return _Create(name, value);
            }
        }

        /// <summary>
        /// Tries boolean, then DateTime, then integer, then decimal. For example "42" becomes an
        /// IntegerProperty and "3.5" a NumberProperty (both parsed with the current culture), while
        /// null or other text becomes a TextProperty.
        /// </summary>
        private IProperty _CreateSimple(object value, IField field)
        {
            if (value is Boolean)
            {
                var boolean = (Boolean)value;
                return new BooleanProperty(boolean, field);
            }
            else if (value is DateTime)
            {
                var dt = (DateTime)value;
                return new DateTimeProperty(dt, field);
            }
            else if (value != null)
            {
                int integer;
                if (Int32.TryParse(value.ToString(), out integer))
                    return new IntegerProperty(integer, field);

                decimal number;
                if (Decimal.TryParse(value.ToString(), out number))
                    return new NumberProperty(number, field);
            }

            return new TextProperty(value, field);
        }

        /// <summary>
        /// The value's ToString() is stored without any field metadata, and null stays null.
        /// </summary>
        private IProperty _Create(string name, object value)
        {
            // Use the actual stored value.

            return new TextProperty(name, value != null ? value.ToString() : null);
        }

        private static TaxonomyProperty _CreateTaxonomyProperty(IEnumerable<ITaxTerm> terms, IField field)
        {
            return new TaxonomyProperty(terms, field);
        }

        /// <summary>
        /// Choices are attached only when the lookups map has an entry under the field's Id.
        /// Otherwise the property has no choice list.
        /// </summary>
        private static IProperty _CreateLookupProperty(object value, IField field, IDictionary<string, IEnumerable<Kit.Models.NamedValue>> lookups)
        {
            var prop = new LookupProperty(value, field);
            IEnumerable<Kit.Models.NamedValue> choices;
            if (lookups.TryGetValue(field.Id, out choices))
                prop.Choices = choices;

            return prop;
        }

        /// <summary>
        /// Choice lists depend on the field's user source. With no source, the property carries no
        /// choices.
        /// </summary>
        private IProperty _CreateUserProperty(object value, IField field, UserGroups userGroups)
        {
            var prop = new UserProperty(value, field);

            var userSource = field.UserSource;
            if (userSource != null)
            {
                // For all-users sources, an empty user list returns no choices even when groups
                // exist. Otherwise, groups are listed first (only when UserOrGroup is set),
                // followed by users.
                if (userSource.AllUser)
                {
                    if (userGroups.Users.IsEmpty())
                        return prop;

                    var choices = new List<Kit.Models.NamedValue>();

                    if (userSource.UserOrGroup)
                    {
                        choices.AddRange(userGroups.Groups);
                    }

                    choices.AddRange(userGroups.Users);

                    prop.Choices = choices;
                }
                else
                {
                    // For scoped sources, only the users of that scope are offered, and an empty
                    // result leaves the choices unset.
                    var choices = userGroups.GetUsers(userSource.Scope);

                    if (!choices.IsEmpty())
                        prop.Choices = choices;
                }
            }

            return prop;
        }
    }
}
