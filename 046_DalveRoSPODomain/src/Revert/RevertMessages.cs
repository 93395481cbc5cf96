using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Revert {
    /// <summary>
    /// Asks to discard the check-out of the packages' documents.
    /// </summary>
    public sealed class Revert : Message {
        public Revert(string src, RevertPackage pkg, ISession session) : base(src) => (Packages, Session) = (new[] { pkg }, session);
        public Revert(Message src, IEnumerable<RevertPackage> pkgs, ISession session) : base(src) => (Packages, Session) = (pkgs, session);
        public IEnumerable<RevertPackage> Packages { get; }
        public ISession Session { get; }
    }

    /// <summary>
    /// One checked-out document and the local file it is edited in.
    /// </summary>
    public sealed class RevertPackage : OperationPackage {
        public RevertPackage(ICmsObject cmsObj, string editFilePath) : base(cmsObj) => EditFilePath = editFilePath;
        public string EditFilePath { get; }
    }

    public sealed class RevertDone : OperationDone {
        public RevertDone(Message src, IEnumerable<string> chronicleIds) : base(src, chronicleIds) { }
    }
}
