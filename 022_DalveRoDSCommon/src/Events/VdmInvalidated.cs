/*
 * Carries a sequence of updated root objects and a trigger text, both fixed at construction and
 * stored as given, without copying.
 */
using System.Collections.Generic;
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class VdmInvalidated {
        public VdmInvalidated(IEnumerable<ICmsObject> newRoots, string trigger) {
            this.UpdatedRoots = newRoots;
            this.Trigger = trigger;
        }

        public IEnumerable<ICmsObject> UpdatedRoots { get; private set; }

        public string Trigger { get; private set; }
    }
}
