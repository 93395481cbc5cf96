/*
 * Carries a retract request and its reply: Retract pairs the packages with the session to act in,
 * each RetractPackage wraps one CMS object, and RetractDone reports chronicle ids.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Retract {
    /// <summary>
    /// Asks to unpublish the packages' documents.
    /// </summary>
    public sealed class Retract : Message {
        /// <summary>
        /// The packages sequence is kept as given, without enumerating or copying it.
        /// </summary>
        public Retract(Message src, IEnumerable<RetractPackage> pkgs, ISession session) : base(src) => (Packages, Session) = (pkgs, session);
        public IEnumerable<RetractPackage> Packages { get; }
        public ISession Session { get; }
    }

    public sealed class RetractPackage : OperationPackage {
        public RetractPackage(ICmsObject cmsObj) : base(cmsObj) { }
    }

    public sealed class RetractDone : OperationDone {
        public RetractDone(Message src, IEnumerable<string> chronicleIds) : base(src, chronicleIds) { }
    }
}
