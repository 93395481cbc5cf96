/*
 * Carries a sync result and a trigger, both fixed at construction, plus a FromCache flag that can
 * be set afterwards.
 */
using DalveRo.DS.Common.Cms;

namespace DalveRo.DS.Common.Events {
    public sealed class VdmUpdated {
        public VdmUpdated(CmsSyncResult result, string trigger) {
            this.SyncResult = result;
            this.Trigger = trigger;
        }

        public CmsSyncResult SyncResult { get; private set; }

        public string Trigger { get; private set; }

        public bool FromCache { get; set; }
    }
}
