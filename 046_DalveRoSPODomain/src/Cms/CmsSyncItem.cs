namespace DalveRo.SPO.Domain.Cms
{
    /// <summary>
    /// A CmsSyncItem represents a synchronisation between
    /// two <see cref="ICmsObject"/>. Two <see cref="ICmsObject"/> can be related
    /// because the second (NewObject) was obtained from the first (OldObject).
    /// 
    /// If the first is <c>null</c>, then obviously the second instance (NewObject)
    /// was obtained from some other way.
    /// </summary>
    public sealed class CmsSyncItem
    {
        /// <summary>
        /// Construct a CmsSyncItem that represents a NewObject obtained
        /// from some other way apart from OldObject
        /// 
        /// OldObject is assumed to be null in this case.
        /// </summary>
        public CmsSyncItem(ICmsObject newObj) : this(null, newObj)
        {
        }

        /// <summary>
        /// Construct a CmsSyncItem that represents NewObject is the result
        /// of an operation that was carried out on OldObject.
        /// </summary>
        public CmsSyncItem(ICmsObject oldObj, ICmsObject newObj)
        {
            // oldObj may be null, and that is what makes IsNew true. newObj is not checked here,
            // so NewOrOldObject falls back to OldObject when it is null.
            OldObject = oldObj;
            NewObject = newObj;
        }
        /// <summary>
        /// The original object, can be <c>null</c>.
        /// </summary>
        public ICmsObject OldObject { get; }   
     
        /// <summary>
        /// The updated object, cannot be <c>null</c>.
        /// </summary>
        public ICmsObject NewObject { get; }

        /// <summary>
        /// A short hand to <c>NewObject</c> ?? <c>OldObject</c>.
        /// </summary>
        public ICmsObject NewOrOldObject => NewObject ?? OldObject;

        /// <summary>
        /// True if this item represents a new object obtained from
        /// some other way.
        /// </summary>
        public bool IsNew => OldObject == null;

        /// <summary>
        /// True if the original object (ie. the OldObject) has
        /// the same id as the given one.
        /// </summary>
        public bool IsUpdated(CmsId cid)
        {
            // A null id never matches, even when OldObject also has a null Id.
            return cid != null && OldId == cid;
        }

        /// <summary>
        /// True if either OldObject or NewObject has the
        /// same id as the given one.
        /// </summary>
        public bool Match(CmsId cid)
        {
            // Matches on either side, so an item whose object changed id still matches through its
            // old id. A null cid never matches.
            return cid != null && (OldId == cid || NewId == cid);
        }

        /// <summary>
        /// Null when the object is null, and such an item cannot match a non-null id.
        /// </summary>
        private CmsId OldId => OldObject?.Id;
        private CmsId NewId => NewObject?.Id;
    }
}
