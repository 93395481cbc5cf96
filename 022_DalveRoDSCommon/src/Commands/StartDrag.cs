/*
 * Describes a dragged object: its object id, a read-only flag, a format text and an IsVdm flag.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class StartDrag {
        public string ObjectId { get; set; }

        public bool ReadOnly { get; set; }

        public string Format { get; set; }

        public bool IsVdm { get; set; }
    }
}
