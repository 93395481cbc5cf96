/*
 * Builds a fixed-shape document object from an edit or a view cache line, copying the line's id,
 * name, stamp, type and format. Edit lines give no lock and keep their version; view lines are
 * marked locked by others and get an empty version. Every other member is constant: a current,
 * childless document with no clone or data, and Merge returns this same instance unchanged.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Query.Cache
{
    internal sealed class CmsObject : ICmsObject
    {
        #region Constructor

        public CmsObject(EditCacheLine ln)
        {
            // Copies the DfSession.Sid value as it is at construction time.
            Sid = DfSession.Sid;
            // The first part of the CmsId is left empty, and the stamp is stored as text.
            Id = new CmsId(string.Empty, ln.ObjId, ln.ObjName, ln.VStamp.ToString());
            Name = ln.ObjName;
            Lock = CmsLock.None;
            Version = ln.Version;
            Type = ln.Type;
            Format = ln.Format;
        }

        public CmsObject(ViewCacheLine ln)
        {
            Sid = DfSession.Sid;
            Id = new CmsId(string.Empty, ln.ObjId, ln.ObjName, ln.VStamp.ToString());
            Name = ln.ObjName;
            Lock = CmsLock.ByOthers;
            Version = string.Empty;
            Type = ln.Type;
            Format = ln.Format;
        }

        #endregion

        #region ICmsObject members

        public long Sid { get; private set; }

        public CmsId Id { get; private set; }

        public string Name { get; private set; }

        public CmsType BaseType => CmsType.Document;

        public bool IsCurrent => true;

        public CmsLock Lock { get; private set; }

        public string Version { get; private set; }

        public string Type { get; private set; }

        public string Format { get; private set; }

        public bool IsContainer => false;

        public bool IsDocument => true;

        public bool IsFolder => false;

        public bool HasChild => false;

        public ICmsObject Clone => null;

        public IDictionary<string, object> Data => null;

        public ICmsObject Merge(ICmsData datum)
        {
            return this;
        }

        #endregion
    }
}
