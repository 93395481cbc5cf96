/*
 * Holds the identity of one repository object as four values fixed at construction: chronicle id,
 * object id, name and a numeric version stamp parsed from text. Equals and the == operator both
 * match on object id plus version stamp only, so two ids that differ only in name or chronicle id
 * compare equal. The hash uses the object id alone, which keeps it consistent with that equality.
 */
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Common.Cms {
    /// <summary>
    /// Immutable e-content identifier.
    /// </summary>
    public sealed class CmsId {
        public CmsId(string chronicleId = "", string objectId = "", string name = "", string vstamp = "") {
            this.ChronicleId = chronicleId;
            this.ObjectId = objectId;
            this.Name = name;            
            // The stamp text is converted with ToLong, with -1 passed as the fallback value.
            this.VStamp = vstamp.ToLong(-1);
        }

        public string ChronicleId { get; private set; }

        public string ObjectId { get; private set; }

        public string Name { get; private set; }

        public long VStamp { get; private set; }

        /// <summary>
        /// Joins chronicle id, object id and stamp with hyphens, for example "c1-o1-5"; unlike
        /// ToString, it leaves the name out.
        /// </summary>
        public string Data { get { return string.Join("-", this.ChronicleId, this.ObjectId, this.VStamp); } }

        public override bool Equals(object obj) {
            if (obj == null)
                return false;

            var other = obj as CmsId;
            if (object.ReferenceEquals(other, null))
                return false;

            return this.ObjectId == other.ObjectId
                        && this.VStamp == other.VStamp;
        }

        public override int GetHashCode() {
            return unchecked(13 * 7) + ObjectId.GetHashCode();
        }

        public static bool operator ==(CmsId x, CmsId y) {
            if (object.ReferenceEquals(x, y))
                    return true;
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                    return false;

            return x.ObjectId == y.ObjectId 
                        && x.VStamp == y.VStamp;
    }
        public static bool operator !=(CmsId x, CmsId y) {
            return !(x == y);
        }

        public override string ToString() {
            return string.Join("-", this.Name, this.ChronicleId, this.ObjectId, this.VStamp);
        }
    }
}
