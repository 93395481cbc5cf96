/*
 * Identifies a CMS item by a chronicle id, an optional version stamp and a name, which Json.NET
 * serializes through the private setters marked [JsonProperty]. There are three levels of
 * equality: LineageEquals compares only the chronicle id, Equals and the operators also compare
 * the version stamp, and ExactEquals also requires the same name.
 */
using Newtonsoft.Json;
using DalveRo.Kit.Extensions;

namespace DalveRo.SPO.Domain.Cms
{
    public sealed class CmsId : System.IEquatable<CmsId>
    {
        /// <summary>
        /// Marks an absent version; the constructors default to it and ToString leaves it out.
        /// </summary>
        private const int Sentinel = -1;

        [JsonProperty]
        public string ChronicleId { get; private set; }
        
        [JsonProperty]
        public string Name { get; private set; }
        
        [JsonProperty]
        public int VStamp { get; private set; } = Sentinel;


        [JsonIgnore]
        public bool IsValid => ChronicleId.HasValue();

        public CmsId () { }

        public CmsId(string uniqueId, string name) 
            : this(uniqueId, Sentinel, name) { }

        /// <summary>
        /// A null id throws ArgumentNullException and a null name becomes empty, so only the
        /// parameterless constructor leaves ChronicleId null.
        /// </summary>
        public CmsId(string uniqueId, int owshiddenversion = Sentinel, string name = null) {
            ChronicleId = uniqueId ?? throw new System.ArgumentNullException(nameof(uniqueId));
            VStamp = owshiddenversion;
            Name = name ?? string.Empty;
        }

        public static bool operator == (CmsId x, CmsId y) {
            return (x is null && y is null) ? true : (x?.Equals(y) ?? false);
        }

        public static bool operator != (CmsId x, CmsId y) {
            return !(x == y);
        }

        /// <summary>
        /// Name is ignored here, so ids that differ only by name are equal; other == null goes
        /// through the operator, which returns true for a null argument.
        /// </summary>
        public bool Equals (CmsId other) {
            return (other == null) ? false
                : this.ChronicleId.MatchGuid(other.ChronicleId) && this.VStamp == other.VStamp;
        }

        public override bool Equals (object other) 
            => Equals(other as CmsId);

        /// <summary>
        /// Leaves VStamp out, so ids that differ only by version hash alike.
        /// </summary>
        public override int GetHashCode () 
            => System.Guid.TryParse(this.ChronicleId, out var g) ? g.GetHashCode() : System.StringComparer.OrdinalIgnoreCase.GetHashCode(this.ChronicleId);

        public override string ToString () {
            // For Name "Doc", VStamp 3 and ChronicleId "abc" this gives "Doc-3-abc"; with the
            // sentinel it gives "Doc-abc".
            return VStamp != Sentinel 
                ? $"{Name}-{VStamp}-{ChronicleId}"
                : $"{Name}-{ChronicleId}";
        }

        public bool LineageEquals (CmsId cid) {
            return this.ChronicleId.MatchGuid(cid?.ChronicleId);
        }

        public bool ExactEquals (CmsId cid) { 
            return this.ExactEquals(cid.ChronicleId, cid.VStamp, cid.Name);
        }

        public bool ExactEquals (string id, long vstamp, string name) {   
            return this.ChronicleId.MatchGuid(id) && this.VStamp == vstamp && this.Name == name;
        }
    }
}
