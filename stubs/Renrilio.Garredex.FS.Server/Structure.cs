// Part of the document-server stand-in: the rows dm_type queries see (a type's label is its
// name), and virtual documents (a dmr_containment row links a parent version to the current
// version of a child).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Renrilio.Garredex.FS.DataModel.Core.Schema;

namespace Renrilio.Garredex.FS.Server
{
    public sealed partial class Repository
    {
        /// <summary>
        /// One row per type with its attributes (inherited first); attr_type uses the server's
        /// codes: 0 boolean, 1 integer, 2 string, 3 id, 4 time, 5 double.
        /// </summary>
        internal IEnumerable<RepoObject> TypeRows()
        {
            int index = 0;
            foreach (var type in Types.ToList())
            {
                var attrs = Attributes(type.Name).ToList();
                yield return new RepoObject()
                    .Set("r_object_id", "030000010000" + (index++).ToString("x4")).Set("r_object_type", "dm_type")
                    .Set("name", type.Name).Set("super_name", type.Super ?? "").Set("type_name", type.Name).Set("label_text", type.Name)
                    .Set("attr_count", attrs.Count.ToString(CultureInfo.InvariantCulture))
                    .Set("attr_name", attrs.Select(a => a.Name).ToArray())
                    .Set("attr_type", attrs.Select(a => TypeCode(a.Type).ToString(CultureInfo.InvariantCulture)).ToArray())
                    .Set("attr_repeating", attrs.Select(a => a.Repeating ? "true" : "false").ToArray());
            }
        }

        private static int TypeCode(DataType type)
        {
            switch (type)
            {
                case DataType.BOOLEAN: return 0;
                case DataType.SHORT:
                case DataType.INTEGER:
                case DataType.LONG: return 1;
                case DataType.OBJECT_ID: return 3;
                case DataType.DATE: return 4;
                case DataType.DOUBLE: return 5;
                default: return 2;
            }
        }

        /// <summary>
        /// The current versions of a virtual document's children, in order.
        /// </summary>
        internal IEnumerable<RepoObject> VdmChildren(RepoObject parent)
        {
            lock (sync)
            {
                return objects.Where(o => o.Type == "dmr_containment" && o.Get("parent_id") == parent.Id)
                    .OrderBy(o => int.Parse(o.Get("order_no") ?? "0", CultureInfo.InvariantCulture))
                    .Select(o => Versions(o.Get("component_id")).FirstOrDefault(IsCurrent))
                    .Where(o => o != null).ToList();
            }
        }

        /// <summary>
        /// Makes the document at parentPath a virtual document with the one at childPath as its
        /// next child.
        /// </summary>
        public RepoObject AddVdmChild(string parentPath, string childPath)
        {
            lock (sync)
            {
                var parent = ByPath(parentPath);
                var child = ByPath(childPath);
                int order = objects.Count(o => o.Type == "dmr_containment" && o.Get("parent_id") == parent.Id);
                var link = NewObject("dmr_containment").Set("parent_id", parent.Id)
                    .Set("component_id", child.Get("i_chronicle_id")).Set("order_no", (order + 1).ToString(CultureInfo.InvariantCulture));
                parent.Set("r_is_virtual_doc", "1").Set("r_link_cnt", (order + 1).ToString(CultureInfo.InvariantCulture));
                Save();
                return link;
            }
        }
    }
}
