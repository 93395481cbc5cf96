/*
 * Holds the version mode, comment and retain-lock flag for a check-in, all set after construction.
 */
using DalveRo.Kit.Cms;

namespace DalveRo.SPO.Domain.Checkin {
    public sealed class CheckinReady : Message {
        public CheckinReady(Message src) : base(src) { }
        public CmsVersionMode VersionMode { get; set; }
        public string Comment { get; set; }
        public bool RetainLock { get; set; }
    }
}
