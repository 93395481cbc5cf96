/*
 * Identifies a node by a name and a key, serialised as a data contract, with Path always equal to
 * Name. Matching can go by key, name, both, or path, and ancestry is decided by comparing paths;
 * XId only adds constructors.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using DalveRo.Library.Extension;
using DalveRo.Library.Log;

namespace DalveRo.Library.X {
    [DataContract]
    public class XIdBase {
        protected XIdBase(string name, string key = null) {
            Name = name;
            // A null key falls back to the name, so new XId("a") has Key "a" and MatchByKey then
            // compares against the name.
            Key = (null != key) ? key : name;
        }

        [DataMember(Name = "key")]
        public string Key { get; private set; }

        [DataMember(Name = "name")]
        public string Name { get; private set; }

        [DataMember(Name = "path")]
        public string Path {
            get { return Name; }
            // The setter discards its value, so a deserialised path never differs from Name.
            private set { }
        }

        public bool MatchByHeadId(IXId xid) {
            Debug.Assert(xid != null);
            return _MatchByHeadIdCore(xid);
        }

        public bool MatchByKey(IXId xid) {
            return MatchByKey(xid.Key);
        }

        public bool MatchByKey(string key) {
            return Key.Match(key);
        }

        public bool MatchByPath(string path) {
            return Path.MatchIgnoreCase(path);
        }

        public bool MatchByName(IXId xid) {
            return MatchByName(xid.Name);
        }

        public bool MatchByName(string name) {
            return Name.Match(name);
        }

        public bool MatchByData(IXId xid) {
            return (MatchByName(xid) && MatchByKey(xid));
        }

        public bool IsAncestorOf(IXId xid) {
            if (xid == null) return false;
            if (!IsAncestorOfOrSelf(xid)) return false;
            // Excludes self: an identical path passes IsAncestorOfOrSelf but then matches here and
            // yields false.
            return !Path.Match(xid.Path);
        }

        public bool IsAncestorOfOrSelf(IXId xid) {
            return (xid != null) && xid.Path.StartsWithIgnoreCase(Path);
        }

        public void Dump(IXLogger logger) {
            logger.Info(Path);
        }

        /// <summary>
        /// Head-id matching defaults to key matching; derived classes can override this hook.
        /// </summary>
        protected virtual bool _MatchByHeadIdCore(IXId xid) {
            return MatchByKey(xid);
        }
    }

    public sealed class XId : XIdBase, IXId {
        public XId(string name) : base(name, null) {
        }

        public XId(string name, string key) : base(name, key) {
        }
    }
}
