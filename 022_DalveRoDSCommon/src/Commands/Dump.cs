/*
 * Carries a debug path and a prefix, both of which can be set.
 */
namespace DalveRo.DS.Common.Commands {
    public sealed class Dump {
        public string DebugPath { get; set; }

        public string Prefix { get; set; }
    }
}
