/*
 * Wraps one object id in a one-element list, exposed as ObjectIds.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Commands {
    public sealed class CloseViewedDoc {
        public CloseViewedDoc(string oid) {
            this.ObjectIds = new List<string>{ oid };
        }

        public IEnumerable<string> ObjectIds { get; private set; }    
    }
}
