using System;
using System.Collections.Generic;
using DalveRo.DS.Common;
using DalveRo.DS.Common.Cms;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query.Depot
{
    /// <summary>
    /// A wrapper of an <see cref="ICmsData"/> providing ease-of-use formatting and convention.
    /// </summary>
    internal sealed class CmsObject : ICmsObject
    {
        /// <summary>
        /// Ctor; with the given cms <paramref name="data"/>.
        /// </summary>
        public CmsObject(ICmsData data)
        {
            // The null check runs before anything else because every property of this object reads
            // from fData.
            if (data == null)
                throw new ArgumentNullException("CmdObject.data");

            // fData must be assigned before _Initialize, which derives Id, BaseType and Lock from
            // it.
            fData = data;
            // Defaults to the current session id; the two-argument constructor overwrites it
            // afterwards.
            Sid = DfSession.Sid;
            _Initialize();
        }

        /// <summary>
        /// Ctor; with the given <paramref name="data"/> and <paramref name="sid"/>.
        /// </summary>
        CmsObject(ICmsData data, long sid) : this(data)
        {
            // Runs after the chained constructor, so a clone keeps the session id of its source
            // instead of the current session's.
            Sid = sid;
        }

        /// <summary>
        /// session Id of this object.
        /// </summary>
        public long Sid { get; private set; }

        /// <summary>
        /// <see cref="ICmsData.ObjectId"/>.
        /// </summary>
        public CmsId Id { get; private set; }

        /// <summary>
        /// <see cref="ICmsData.Name"/>.
        /// </summary>
        public string Name { get { return fData.Get("object_name"); } }

        /// <summary>
        /// Type of this object.
        /// </summary>
        public CmsType BaseType { get; private set; }

        /// <summary>
        /// whether or not this object is the newest in the version tree.
        /// </summary>
        public bool IsCurrent { get { return fData.IsCurrent; } }

        /// <summary>
        /// <see cref="IsStorableObject.Lock"/>.
        /// </summary>
        public CmsLock Lock { get; private set; }

        /// <summary>
        /// <see cref="ICmsData.Version"/>.
        /// </summary>
        public string Version { get { return fData.Get("r_version_label"); } }

        /// <summary>
        /// <see cref="ISysObject.Type"/>.
        /// </summary>
        public string Type { get { return fData.Get("r_object_type"); } }

        /// <summary>
        /// <see cref="ISysObject.Format"/>.
        /// </summary>
        public string Format { get { return fData.Get("a_content_type"); } }

        /// <summary>
        /// <c>true</c> when this object is a <c>Container</c>.
        /// </summary>
        public bool IsContainer
        {
            get
            {
                // A VirtualDocument counts as both a container and a document, so IsFolder is true
                // only for Cabinet and Folder.
                CmsType type = BaseType;
                if (type == CmsType.Cabinet || type == CmsType.Folder || type == CmsType.VirtualDocument)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// <c>true</c> when this object is a <c>Document</c>.
        /// </summary>
        public bool IsDocument { get { return BaseType == CmsType.Document || BaseType == CmsType.VirtualDocument; } }

        /// <summary>
        /// <c>true</c> when this object is a <c>Folder</c>.
        /// </summary>
        public bool IsFolder { get { return IsContainer && ! IsDocument; } }

        /// <summary>
        /// <c>true</c> when this object has any child, automatically.
        /// </summary>
        public bool HasChild { get { return fData.Get("r_link_cnt").ToInt(0) > 0; } }

        /// <see cref="ICmsObject.Clone"/>
        public ICmsObject Clone { get { return new CmsObject(fData, Sid); } }

        /// <summary>
        /// Underlying data.
        /// </summary>
        public IDictionary<string, object> Data { get { return fData.Value; } }

        /// <see cref="ICmsObject.IsStale"/>
        public bool IsStale(string objectId, long vstamp)
        {
            // Stale when the incoming id names another object id under the same key, or carries a
            // higher vstamp. An equal vstamp is not stale.
            return Id.ObjectId != objectId || Id.VStamp < vstamp;
        }

        /// <see cref="IStorableObject.Merge"/>
        public ICmsObject Merge(ICmsData datum)
        {
            // create a new instance with a new merged datum.
            return new CmsObject(fData.Merge(datum));
        }

        /// <summary>
        /// Convention-based initializer.
        /// </summary>
        void _Initialize()
        {
            _InitializeId();
            _InitializeType();
            _InitializeLock();
        }

        void _InitializeId()
        {
            // Chronicle id, object id, name and vstamp are read once here, so Id does not follow
            // later changes to fData.
            Id = new CmsId(fData.Get("i_chronicle_id"), fData.Get("r_object_id"), fData.Get("object_name"), fData.Get("i_vstamp"));
        }

        void _InitializeType()
        {
            // Checked first: an object whose cabinet id equals its own object id is a cabinet,
            // even if it also has a folder path.
            if (fData.Get("i_cabinet_id") == fData.Get("r_object_id")) {
                BaseType = CmsType.Cabinet;
                return;
            }

            if (fData.Get("r_folder_path").HasValue()) {
                BaseType = CmsType.Folder;
                return;
            }

            // Checked only after the cabinet and folder tests, so a folder is never classed as a
            // virtual document.
            if (fData.IsVdm()) {
                BaseType = CmsType.VirtualDocument;
                return;
            }

            BaseType = CmsType.Document;
        }

        void _InitializeLock()
        {
            string owner = fData.Get("r_lock_owner");
            // Lock ownership is decided by matching against the current session user.
            bool mine = DfSession.User.Match(owner);
            if (mine) {
                Lock = CmsLock.AtMe;
                return;
            }

            // A non-empty owner that is not the current user means someone else holds the lock.
            if (owner.HasValue() && !mine) {
                Lock = CmsLock.ToOthers;
                return;
            }

            // An empty owner means the object is not locked.
            Lock = CmsLock.None;
        }

        public override string ToString()
        {
            // Pads the name to 32 characters, left-aligned, so that dump lines line up.
            return string.Format("{0, -32}{1}-{2}", Name, Id.Data, Lock);
        }

        /// <summary>
        /// Data from the Garredex system.
        /// </summary>
        ICmsData fData;
    }
}
