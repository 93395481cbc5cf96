/*
 * Carries one settable text value, FromWhere, and nothing else.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class Explore {
        public string FromWhere { get; set; }
    }
}
