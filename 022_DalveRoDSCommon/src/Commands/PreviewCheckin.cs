/*
 * Carries object ids, a cancelled flag and a trigger text, all of which can be set.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Commands {
    public sealed class PreviewCheckin {
        public IEnumerable<string> ObjectIds { get; set; }

        public bool Cancelled { get; set; }

        public string Trigger { get; set; }
    }
}
