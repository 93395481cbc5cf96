/*
 * Defines the scheme messages: a plain notice that scheme data was updated, a request that carries
 * a scheme package and a session, and a reload request for a session.
 */
using System;
using System.Collections.Generic;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Scheme {
    public sealed class SchemeDataUpdated : Message {
        public SchemeDataUpdated(Message src) : base(src) { }
    }

    public sealed class ManageSchemes : Message {
        public ManageSchemes(Message src, ManageSchemesPackage pkg, ISession session) : base(src) {
            (Package, Session) = (pkg, session);
        }
        public ManageSchemesPackage Package { get; }
        public ISession Session { get; }
    }

    /// <summary>
    /// Request to read the schemes of the session's site from the server again.
    /// </summary>
    public sealed class UpdateSchemeData : Message {
        public UpdateSchemeData(Message src, ISession session) : base(src) => Session = session;
        public ISession Session { get; }
    }

    public sealed class ManageSchemesPackage {
        /// <summary>
        /// The items are plain objects, so handlers must cast them to the type they expect.
        /// </summary>
        public ManageSchemesPackage(IEnumerable<Object> listSchemesData) {
            ListSchemesData = listSchemesData;
        }
        public IEnumerable<Object> ListSchemesData { get; }
    }
}
