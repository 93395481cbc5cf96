/*
 * Immutable pair of a version mode and its version info, both fixed at construction with no checks
 * on either value.
 */
using System.Diagnostics.CodeAnalysis;

namespace DalveRo.SP.Common.Model {
    public sealed class VersionData {
        public VersionData(VersionMode versionMode, VersionInfo versionInfo) {
            this.VersionMode = versionMode;
            this.VersionInfo = versionInfo;
        }

        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public VersionMode VersionMode { get; private set; }
        [SuppressMessage("ReSharper", "MemberInitializerValueIgnored")]
        public VersionInfo VersionInfo { get; private set; }
    }
}
