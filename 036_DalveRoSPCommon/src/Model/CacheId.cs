/*
 * Identifies a cached item by up to three keys (a slash path, a GUID path and a document id) and
 * serializes them under data contract names. Match compares the keys in priority order. The
 * document id decides if its comparison gives a result, the GUID path is tried next, and the slash
 * path, compared without case, is used only when both earlier comparisons give no value.
 */
using System;
using System.Runtime.Serialization;

using DalveRo.Library.Extension;

namespace DalveRo.SP.Common.Model
{
    [DataContract]
    public sealed class CacheId : ICacheId
    {
        #region Public.Methods

        public CacheId() : this(string.Empty, new SpGuidPath(), string.Empty) { }

        public CacheId(string nixPath) : this(nixPath, new SpGuidPath(), string.Empty) { }

        public CacheId(string nixPath, SpGuidPath path, string docId)
        {
            NixPath = nixPath;
            // A null GUID path is replaced, so fPath is never null and Match and GuidPath can use
            // it directly.
            fPath = path ?? new SpGuidPath();
            DocId = docId ?? string.Empty;
        }

        [DataMember(Name = "nix_path")]
        public string NixPath { get; set; }

        public bool Match(ICacheId other)
        {
            // Only another CacheId can match; any other ICacheId, or null, gives false.
            var castOther = other as CacheId;
            if (castOther == null)
                return false;

            var m = DocId.MatchContent(castOther.DocId);
            if (m.HasValue)
                return m.Value;

            m = fPath.Match(castOther.fPath);
            return m.HasValue ? m.Value : NixPath.MatchIgnoreCase(castOther.NixPath);
        }

        public bool IsInContainer(string containerPath)
        {
            // Containment is a prefix test without case that ends on a path separator, so "/a"
            // matches "/a" and "/a/x" but not "/ab/x".
            var prefix = containerPath.TrimEnd('/');
            return string.Equals(NixPath, prefix, StringComparison.OrdinalIgnoreCase)
                || (NixPath != null && NixPath.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase));
        }

        #endregion Public.Methods

        #region Public.Properties

        /// <summary>
        /// The GUID path travels as its string form, and setting it builds a new SpGuidPath from
        /// that string.
        /// </summary>
        [DataMember(Name = "guid_path")]
        public string GuidPath { get { return fPath.ToString(); } set { fPath = new SpGuidPath(value); } }

        [DataMember(Name = "doc_id")]
        public string DocId { get; set; }

        #endregion Public.Properties

        #region Private.Variables

        SpGuidPath fPath;

        #endregion Private.Variables
    }
}
