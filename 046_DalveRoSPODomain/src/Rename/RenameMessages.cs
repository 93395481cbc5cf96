using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Rename {
    public sealed class Rename : Message {
        public Rename(Message src, RenamePackage pkg, ISession session) : base(src) => (Package, Session) = (pkg, session);
        public RenamePackage Package { get; }
        public ISession Session { get; }
    }

    /// <summary>
    /// One object to rename in place; NewName is filled in by the rename dialog.
    /// </summary>
    public sealed class RenamePackage : OperationPackage {
        public RenamePackage(ICmsObject cmsObj) : base(cmsObj) { }
        public string NewName { get; set; }
        /// <summary>
        /// Only a new name that differs from the current one is worth a server call.
        /// </summary>
        public bool IsValid => NewName.HasValue() && NewName != Name;
        public bool IsFolder => !Object.IsDocument;
        /// <summary>
        /// The server-relative url after the rename: "/s/Docs/a.xml" renamed to "b.xml" gives
        /// "/s/Docs/b.xml".
        /// </summary>
        public string ToLocation => ServerRelativeUrl.Substring(0, ServerRelativeUrl.LastIndexOf('/') + 1) + NewName;
    }

    /// <summary>
    /// Data is the object as fetched after the rename (or as it still is when the rename failed).
    /// </summary>
    public sealed class RenameDone : OperationDone {
        public RenameDone(Message src, string chronicleId) : base(src, new[] { chronicleId }) { }
        public bool IsFolder { get; set; }
        public string OldRelUrl { get; set; }
        public string NewRelUrl { get; set; }
        public ICmsData Data { get; set; }
        public CmsUser User { get; set; }
        public CmsSite Site { get; set; }
    }

    /// <summary>
    /// A document's name changed; Data is its new state.
    /// </summary>
    public sealed class FileNameUpdated : Message {
        public FileNameUpdated(Message src, ICmsData data) : base(src) => Data = data;
        public ICmsData Data { get; }
    }
}
