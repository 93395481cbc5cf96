using System.Collections.Generic;
using System.Linq;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Delete {
    /// <summary>
    /// Asks to recycle or delete the packages' objects; ParentId is the container they are shown in.
    /// </summary>
    public sealed class Delete : Message {
        public Delete(Message src, IEnumerable<DeletePackage> pkgs, ISession session, CmsId parentId) : base(src) =>
            (Packages, Session, ParentId) = (pkgs, session, parentId);
        public IEnumerable<DeletePackage> Packages { get; }
        public ISession Session { get; }
        public CmsId ParentId { get; }
        /// <summary>
        /// The packages are built all with the same choice, so the first one speaks for them.
        /// </summary>
        public bool Recycling => Packages?.FirstOrDefault()?.Recycling ?? false;
        public bool ManyItems => (Packages?.Count() ?? 0) > 1;
    }

    /// <summary>
    /// One object to remove: Recycling moves it to the recycle bin, otherwise it is deleted for good.
    /// </summary>
    public sealed class DeletePackage : OperationPackage {
        public DeletePackage(ICmsObject cmsObj, bool recycling) : base(cmsObj) => Recycling = recycling;
        public bool Recycling { get; }
        /// <summary>
        /// Everything but a document goes through the folder API.
        /// </summary>
        public bool IsFolder => !Object.IsDocument;
    }

    public sealed class DeleteDone : OperationDone {
        public DeleteDone(Message src, IEnumerable<string> chronicleIds) : base(src, chronicleIds) { }
    }

    /// <summary>
    /// Objects gone from the server (deleted, recycled, or moved away), in the given site.
    /// </summary>
    public sealed class ObjectsDeleted : Message {
        public ObjectsDeleted(Message src, IEnumerable<ICmsObject> cmsObjs, CmsSite site, CmsId parentId) : base(src) =>
            (Objects, Site, ParentId) = (cmsObjs, site, parentId);
        public IEnumerable<ICmsObject> Objects { get; }
        public IEnumerable<CmsId> ObjectIds => Objects.Select(obj => obj.Id).ToArray();
        public CmsSite Site { get; }
        public CmsId ParentId { get; }
    }

    /// <summary>
    /// Asks to empty the work set. It is published twice: first to be confirmed, then, once
    /// SetReady was called, to be carried out.
    /// </summary>
    public sealed class ClearWorkSet : Message {
        public ClearWorkSet(string src) : base(src) { }
        public bool IsReady { get; private set; }
        public void SetReady() => IsReady = true;
    }

    /// <summary>
    /// Asks to drop entries from the work set, confirmed the same way as ClearWorkSet. NextHint is
    /// the item to select once they are gone.
    /// </summary>
    public sealed class DeleteEntries : Message {
        public DeleteEntries(string src, string entryId, CmsId nextHint) : this(src, new[] { entryId }, nextHint) { }
        public DeleteEntries(string src, IEnumerable<string> entryIds, CmsId nextHint) : base(src) =>
            (EntryIds, NextHint) = (entryIds, nextHint);
        public IEnumerable<string> EntryIds { get; }
        public CmsId NextHint { get; }
        public bool IsReady { get; private set; }
        public void SetReady() => IsReady = true;
    }

    public sealed class EntriesDeleted : Message {
        public EntriesDeleted(DeleteEntries src) : base(src) => (EntryIds, NextHint) = (src.EntryIds, src.NextHint);
        public EntriesDeleted(Message src, IEnumerable<string> entryIds) : base(src) => EntryIds = entryIds;
        public IEnumerable<string> EntryIds { get; }
        public CmsId NextHint { get; }
    }

    public sealed class WorkSetCleared : Message {
        public WorkSetCleared(Message src) : base(src) { }
    }
}
