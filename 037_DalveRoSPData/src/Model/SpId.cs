/*
 * Identity of an SP node built from name, guid, version, relative url and a count. It offers
 * several kinds of matching: by guid (head id), by the composed key, by path ignoring case, and by
 * path-prefix ancestry. The key is composed on first read and cached, so Name, Guid, Version or
 * InternalCount changed after that are not reflected in Key.
 */
using System;
using System.IO;

using DalveRo.Library.Extension;
using DalveRo.Library.Log;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Model
{
    internal sealed class SpId : IXId
    {
        private string fKey;

        public SpId(int seqId)
        {
            SeqId = seqId;
            // A default version lets Key and KeyNameTemplate call ToString before a real version
            // is assigned.
            Version = VersionInfo.Default;
        }

        public string Key
        {
            get
            {
                if (string.IsNullOrEmpty(fKey))
                {
                    // For example, Name "My Doc.docx" with InternalCount 2 gives
                    // "My_Doc.docx:<guid>:<version>:2". A null or empty cached key is rebuilt.
                    fKey = string.Join(":", _SafeName, Guid.ToString(), Version.ToString(), InternalCount);
                }
                return fKey;
            }
        }

        public string Name { get; set; }

        public string Path
        {
            get { return RelativeUrl; }
        }

        public bool MatchByHeadId(IXId xid)
        {
            var spId = xid as SpId;
            return spId != null && spId.Guid == Guid;
        }

        public bool MatchByKey(IXId xid)
        {
            // String equality is ordinal and case-sensitive, unlike the path matches below.
            return Key == xid.Key;
        }

        public bool MatchByKey(string key)
        {
            return Key == key;
        }

        public bool MatchByPath(string path)
        {
            return Path.MatchIgnoreCase(path);
        }

        public bool MatchByData(IXId xid)
        {
            // Works like MatchByKey but returns false for a null id.
            return xid != null && xid.Key == Key;
        }

        /// <summary>
        /// Ancestor means the other path starts with this path and a '/', ignoring case, and is not
        /// the same path.
        /// </summary>
        public bool IsAncestorOf(IXId xid)
        {
            return xid != null && IsAncestorOfOrSelf(xid) && !Path.Match(xid.Path);
        }

        public bool IsAncestorOfOrSelf(IXId xid)
        {
            // Trimming any trailing slash and adding one makes both "/sites/a" and "/sites/a/"
            // cover "/sites/a/b" but not "/sites/ab".
            return xid != null && (xid.Path.MatchIgnoreCase(Path) || xid.Path.StartsWithIgnoreCase(Path.TrimEnd('/') + "/"));
        }

        public void Dump(IXLogger logger)
        {
            logger.Info(RelativeUrl);
        }

        public int SeqId { get; private set; }

        public Guid Guid { get; set; }

        public string RelativeUrl { get; set; }

        public VersionInfo Version { get; set; }

        public int InternalCount { get; set; }

        public string KeyNameTemplate
        {
            get
            {
                var baseName = System.IO.Path.GetFileNameWithoutExtension(_SafeName);
                var version = Version.ToString().Replace(".", "-");
                var extension = System.IO.Path.GetExtension(Name);
                // For example, if Version prints as 1.0, Name "My Doc.docx" gives
                // "My_Doc_1-0{0}.docx". SpNode.UniqueName fills {0} with "" or "_v".
                return string.Join("_", baseName, version) + "{0}" + extension;
            }
        }

        private string _SafeName
        {
            // Spaces become underscores for both Key and KeyNameTemplate.
            get { return Name.Replace(" ", "_"); }
        }
    }
}
