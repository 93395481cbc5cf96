// Part of the document-server stand-in: repository objects as the service contracts carry them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core;
using Renrilio.Garredex.FS.DataModel.Core.Content;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    /// <summary>
    /// Builds the data objects that the service contracts return from repository objects.
    /// ToDataObject picks attribute names from a query's select list, or else from the profile's
    /// filter mode, and drops user_password. It types each value through ToProperty from the
    /// attribute definition and adds primary content inline as base64. ToValues turns a property
    /// set back into text lists keyed case-insensitively, with dates in sortable form and numbers
    /// in invariant culture.
    /// </summary>
    internal static class Convert
    {
        private static readonly string[] Secret = { "user_password" };

        /// <summary>
        /// The object with the attributes the profile selects (names: those of a query's select
        /// list, which win over the profile), and its content when asked for.
        /// </summary>
        public static DataObject ToDataObject(Repository repository, RepoObject o, PropertyProfile profile,
            IEnumerable<string> names = null, bool withContent = false, string type = null)
        {
            var dob = new DataObject(new ObjectIdentity(new ObjectId(o.Id), repository.Name), o.Type);
            var all = repository.Attributes(type ?? o.Type).Select(a => a.Name).ToList();
            IEnumerable<string> selected = names;
            if (selected == null)
            {
                switch (profile?.FilterMode ?? PropertyFilterMode.ALL)
                {
                    case PropertyFilterMode.NONE:
                        selected = new string[0];
                        break;
                    case PropertyFilterMode.SPECIFIED_BY_INCLUDE:
                        selected = profile.IncludeProperties;
                        break;
                    case PropertyFilterMode.IncludeTypes:
                        selected = profile.IncludeProperties.Concat(new[] { "r_object_type" });
                        break;
                    case PropertyFilterMode.SPECIFIED_BY_EXCLUDE:
                        selected = all.Except(profile.ExcludeProperties, StringComparer.OrdinalIgnoreCase);
                        break;
                    default:
                        selected = all;
                        break;
                }
            }
            foreach (var name in selected.Distinct(StringComparer.OrdinalIgnoreCase).Where(n => !Secret.Contains(n)))
            {
                var attr = repository.Attribute(o.Type, name)
                    ?? (name == "depth" && o.Has(name) ? new AttrDef(name, DataType.INTEGER)
                    : name == "parent" && o.Has(name) ? new AttrDef(name, DataType.OBJECT_ID) : null);
                if (attr != null)
                {
                    dob.Properties.Set(ToProperty(attr, Values.Of(repository, o, attr.Name, attr)));
                }
            }
            if (withContent && o.ContentFile != null)
            {
                dob.Contents.Add(new BinaryContent(repository.ReadContent(o), o.Get("a_content_type"))
                {
                    RenditionType = RenditionType.PRIMARY,
                    ContentTransferMode = ContentTransferMode.BASE64
                });
            }
            return dob;
        }

        private static Property ToProperty(AttrDef attr, IList<string> values)
        {
            var name = attr.Name;
            switch (attr.Type)
            {
                case DataType.BOOLEAN:
                    return attr.Repeating ? new BooleanArrayProperty(name, values.Select(v => Values.Bool(v)).ToArray())
                        : (Property)new BooleanProperty(name, Values.Bool(values.FirstOrDefault()) ?? false);
                case DataType.SHORT:
                case DataType.INTEGER:
                case DataType.LONG:
                    return attr.Repeating ? new NumberArrayProperty(name, values.Select(v => (object)Number(v)).ToArray())
                        : (Property)new NumberProperty(name, Number(values.FirstOrDefault()));
                case DataType.DOUBLE:
                    return attr.Repeating ? new NumberArrayProperty(name, values.Select(v => (object)Double(v)).ToArray())
                        : (Property)new NumberProperty(name, Double(values.FirstOrDefault()));
                case DataType.DATE:
                    return attr.Repeating ? new DateArrayProperty(name, values.Select(Values.Date).ToArray())
                        : (Property)new DateProperty(name, Values.Date(values.FirstOrDefault()));
                case DataType.OBJECT_ID:
                    return attr.Repeating ? new ObjectIdArrayProperty(name, values.Select(v => new ObjectId(v)).ToArray())
                        : (Property)new ObjectIdProperty(name, new ObjectId(values.FirstOrDefault() ?? Values.NullId));
                default:
                    return attr.Repeating ? new StringArrayProperty(name, values.ToArray())
                        : (Property)new StringProperty(name, values.FirstOrDefault() ?? "");
            }
        }

        private static int Number(string text)
        {
            // Text that is not an integer, including a value beyond the int range, becomes 0 here
            // instead of raising an error.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        private static double Double(string text)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        /// <summary>
        /// A data object's properties as attribute values in text.
        /// </summary>
        public static Dictionary<string, IList<string>> ToValues(PropertySet properties)
        {
            var values = new Dictionary<string, IList<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in properties?.Properties ?? new List<Property>())
            {
                var list = new List<string>();
                var array = property.GetType().GetMethod("IterateValuesAsObjects");
                if (array != null)
                {
                    var items = (IEnumerator)array.Invoke(property, null);
                    while (items.MoveNext()) list.Add(Text(items.Current));
                }
                else
                {
                    list.Add(Text(property.GetValueAsObject()));
                }
                values[property.Name] = list;
            }
            return values;
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case null: return "";
                case DateTime date: return date.ToString("s", CultureInfo.InvariantCulture);
                case bool flag: return flag ? "true" : "false";
                case ObjectId id: return id.Id;
                case IFormattable number: return number.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }
    }
}
