/*
 * Lists the chronicle IDs to preview before a check-in; the settable Cancelled flag starts as
 * false.
 */
using System.Collections.Generic;

namespace DalveRo.SPO.Domain.Checkin {
    public class PreviewCheckin : Message {
        public PreviewCheckin(Message src, IEnumerable<string> uids) : base(src) {
            ChronicleIds = uids;
        }
        public IEnumerable<string> ChronicleIds { get; }
        public bool Cancelled { get; set; }
    }
}
