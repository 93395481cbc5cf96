/*
 * Messages for publishing a major version: Publish carries the chosen packages and the session,
 * PublishPackage wraps one object, and PublishDone reports the chronicle ids that were handled.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Publish {
    /// <summary>
    /// Asks to publish a major version of the packages' documents.
    /// </summary>
    public sealed class Publish : Message {
        public Publish(Message src, IEnumerable<PublishPackage> pkgs, ISession session) : base(src) => (Packages, Session) = (pkgs, session);
        public IEnumerable<PublishPackage> Packages { get; }
        public ISession Session { get; }
    }

    public sealed class PublishPackage : OperationPackage {
        /// <summary>
        /// Adds nothing to OperationPackage, since publishing needs only the object itself.
        /// </summary>
        public PublishPackage(ICmsObject cmsObj) : base(cmsObj) { }
    }

    public sealed class PublishDone : OperationDone {
        public PublishDone(Message src, IEnumerable<string> chronicleIds) : base(src, chronicleIds) { }
    }
}
