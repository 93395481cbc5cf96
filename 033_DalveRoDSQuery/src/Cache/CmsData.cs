/*
 * Keeps a CMS object's attributes as an ordered list of string key/value pairs. The list is filled
 * either from an edit or view cache line, or one pair at a time through Add. Add refuses empty
 * keys, null values and keys already present, so the first value for a key wins, and it rewrites
 * version labels into a comma-joined form. The typed getters and Value read back through Get, and
 * Merge builds a new bag that prefers another bag's values.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class CmsData : ICmsData
    {
        #region Notate

        /// <summary>
        /// Kept as a list, so Get is a linear scan that returns the first pair whose key matches
        /// exactly.
        /// </summary>
        private List<KeyValue> fStorage = new List<KeyValue>();

        #endregion

        #region Constructor

        /// <summary>
        /// An empty bag that Add fills (Dql builds one per query result row).
        /// </summary>
        public CmsData() { }

        /// <summary>
        /// Maps an edit line onto attribute names and stores the line's user as both user_name and
        /// r_lock_owner; these pairs bypass Add, so the version label is stored as the line gives
        /// it.
        /// </summary>
        public CmsData(EditCacheLine ln)
        {
            fStorage.AddRange(new KeyValue[]
            {
                new KeyValue("r_object_id", ln.ObjId),
                new KeyValue("object_name", ln.ObjName),
                new KeyValue("r_object_type", ln.Type),
                new KeyValue("i_vstamp", ln.VStamp.ToString()),
                new KeyValue("r_folder_path", ln.FolderPath),
                new KeyValue("user_name", ln.User),
                new KeyValue("a_content_type", ln.Format),
                new KeyValue("title", ln.Title),
                new KeyValue("r_modify_date", ln.Modified),
                new KeyValue("r_version_label", ln.Version),
                new KeyValue("r_lock_owner", ln.User)
            });
        }

        /// <summary>
        /// Same mapping for a view line, but with no version label and an empty r_lock_owner.
        /// </summary>
        public CmsData(ViewCacheLine ln)
        {
            fStorage.AddRange(new KeyValue[]
            {
                new KeyValue("r_object_id", ln.ObjId),
                new KeyValue("object_name", ln.ObjName),
                new KeyValue("r_object_type", ln.Type),
                new KeyValue("i_vstamp", ln.VStamp.ToString()),
                new KeyValue("r_folder_path", ln.FolderPath),
                new KeyValue("user_name", ln.User),
                new KeyValue("a_content_type", ln.Format),
                new KeyValue("title", ln.Title),
                new KeyValue("r_modify_date", ln.Modified),
                new KeyValue("r_lock_owner", string.Empty)
            });
        }

        #endregion

        #region Model query methods

        /// <summary>
        /// Neither constructor stores i_chronicle_id, so this is empty unless Add supplied it.
        /// </summary>
        public string ChronicleId => Get("i_chronicle_id") ?? string.Empty;

        public string ObjectId => Get("r_object_id") ?? string.Empty;

        public long VStamp
        {
            // A missing stamp becomes an empty string, and -1 is passed to ToLong as the fallback.
            get { return (Get("i_vstamp") ?? string.Empty).ToLong(-1L); }
        }

        public string Name => Get("object_name") ?? string.Empty;

        public bool IsCurrent => Get("r_version_label").IsCurrent();

        public string Get(string key)
        {
            return fStorage.Where(item => item.Key == key).Select(item => item.Value).FirstOrDefault();
        }

        public IDictionary<string, object> Value
        {
            // Rebuilt as a new dictionary on each read, which needs distinct keys.
            get { return fStorage.ToDictionary(kv => kv.Key, kv => (object)kv.Value); }
        }

        /// <summary>
        /// A new bag with the datum's values, then the values of this one it lacks.
        /// </summary>
        public ICmsData Merge(ICmsData datum)
        {
            var ret = new CmsData();
            // The datum's values go in first, so they win for shared keys: if this bag has
            // object_name "a" and the datum has "b", the result has "b". Values that are not
            // strings become null and are dropped by Add.
            foreach (var kv in datum.Value) { ret.Add(kv.Key, kv.Value as string); }
            fStorage.ForEach(kv => ret.Add(kv.Key, kv.Value));
            return ret;
        }

        #endregion

        #region Model methods

        public void Add(string key, string value)
        {
            if (!key.HasValue() || value == null || Has(key)) { return; }
            // Normalized before storing, so Get returns the comma-joined form.
            if (key == "r_version_label") { value = _NormalizeVersionLabel(value); }
            fStorage.Add(new KeyValue(key, value));
        }

        public bool Has(string key)
        {
            return Get(key) != null;
        }

        #endregion

        #region Helpers

        private string _NormalizeVersionLabel(string label)
        {
            // Null or empty labels are returned unchanged.
            if (!label.HasValue()) { return label; }

            // Joins the "; "-separated labels with plain commas, e.g. "1.0; CURRENT" (or
            // "; 1.0; CURRENT", as an array property gives it) becomes "1.0,CURRENT".
            var parts = label.SplitWith("; ").Where(part => part.HasValue());
            return string.Join(",", parts);
        }

        #endregion
    }
}
