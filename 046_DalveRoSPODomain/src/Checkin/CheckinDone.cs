/*
 * Reports a finished check-in, passing the chronicle IDs to OperationDone and keeping a second
 * list, RetainedIds, of its own.
 */
using System.Collections.Generic;
using DalveRo.SPO.Domain.Messages;

namespace DalveRo.SPO.Domain.Checkin {
    public sealed class CheckinDone : OperationDone {
        public CheckinDone(Message src, IEnumerable<string> chronicleIds, IEnumerable<string> retainedIds) : base(src, chronicleIds) => RetainedIds = retainedIds;
        public IEnumerable<string> RetainedIds { get; }
    }
}
