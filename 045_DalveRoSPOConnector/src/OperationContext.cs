using System;
using System.Collections.Generic;
using DalveRo.SPO.Domain.Connector;

namespace DalveRo.SPO.Connector {
    /// <summary>
    /// What one operation group of the editor has resolved so far: which unique id a server path
    /// stands for, and which local file a resource id or path was opened from. It is filled only
    /// while a group is open, and cleared when the outermost group ends.
    /// </summary>
    internal sealed class OperationContext {
        private readonly Dictionary<string, string> fPathUidMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> fIdPathMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private int fActive;

        /// <summary>
        /// Opens a group; groups nest. The map of ids (or server-relative URLs) to local files that
        /// the group starts with is recorded.
        /// </summary>
        public void Start(IDictionary<string, string> idPathMap) {
            if (fActive < 0) {
                fActive = 0;
            }
            fActive++;
            if (idPathMap != null) {
                foreach (var kv in idPathMap) {
                    RecordIdPath(kv.Key, kv.Value);
                }
            }
        }

        /// <summary>
        /// Closes a group; the outermost one clears what was recorded.
        /// </summary>
        public void Reset() {
            fActive--;
            if (fActive <= 0) {
                fPathUidMap.Clear();
                fIdPathMap.Clear();
                fActive = 0;
            }
        }

        /// <summary>
        /// The unique id recorded for a server path; an absolute URL is looked up by its path.
        /// </summary>
        public string FindUniqueId(string path) => _Find(fPathUidMap, path);

        public void RecordPathUid(string path, string uid) => _Record(fPathUidMap, path, uid);

        /// <summary>
        /// The local file recorded for a resource id or path.
        /// </summary>
        public string FindFilePath(string idOrPath) => _Find(fIdPathMap, idOrPath);

        public void RecordIdPath(string idOrPath, string filePath) => _Record(fIdPathMap, idOrPath, filePath);

        /// <summary>
        /// A content record of a fetch: its URL stands for its unique id, and both lead to its
        /// local file.
        /// </summary>
        public void RecordImage(ContentRecord r) {
            RecordPathUid(r.Url, r.UniqueId);
            RecordIdPath(r.UniqueId, r.FilePath);
            RecordIdPath(r.Url, r.FilePath);
        }

        private string _Find(Dictionary<string, string> map, string key) {
            if (fActive <= 0 || string.IsNullOrEmpty(key)) {
                return null;
            }
            return map.TryGetValue(_Key(key), out var value) ? value : null;
        }

        private void _Record(Dictionary<string, string> map, string key, string value) {
            if (fActive <= 0 || string.IsNullOrEmpty(key) || string.IsNullOrEmpty(value)) {
                return;
            }
            map[_Key(key)] = value;
        }

        private static string _Key(string key) {
            return Uri.TryCreate(key, UriKind.Absolute, out var uri) && !uri.IsFile
                ? Uri.UnescapeDataString(uri.AbsolutePath)
                : key;
        }
    }
}
