/*
 * Holds two lookups by chronicle ID: FindObject, whose Object is filled in later, and
 * FetchFileById, which also carries a session.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Fetch {
    public sealed class FindObject : Message {
        /// <summary>
        /// Unlike FetchFileById, this passes no source to the base constructor.
        /// </summary>
        public FindObject(string chronicleId) {
            ChronicleId = chronicleId;
        }

        public string ChronicleId { get; }

        public ICmsObject Object { get; set; }
    }
    public sealed class FetchFileById : Message {
        public FetchFileById(string src, string chronicleId, ISession session) : base(src) {
            (ChronicleId, Session) = (chronicleId, session);
        }
        public string ChronicleId { get; }
        public ISession Session { get; }
    }
}
