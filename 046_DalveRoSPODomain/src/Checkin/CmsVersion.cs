using System;

// Kit.Cms is the namespace the callers (046 Checkin, 040 Checkin, 041 Checkin) share; the class
// stays here until 005 Kit holds it.
namespace DalveRo.Kit.Cms
{
    /// <summary>
    /// A major.minor version as SharePoint shows it ("2.3"); an empty string is 0.0.
    /// </summary>
    public sealed class CmsVersion : IEquatable<CmsVersion>
    {
        public CmsVersion(int major = 0, int minor = 0)
        {
            fMajor = major;
            fMinor = minor;
        }

        /// <summary>
        /// "2.3" gives 2.3, a single number is the major part ("2" gives 2.0); parts that do not
        /// parse are 0.
        /// </summary>
        public CmsVersion(string version)
        {
            var parts = (version ?? string.Empty).Split('.');
            int.TryParse(parts[0], out fMajor);
            if (parts.Length > 1)
                int.TryParse(parts[1], out fMinor);
        }

        public static CmsVersion Default => new CmsVersion(string.Empty);

        public bool IsMajorVersion => fMinor == 0;

        public CmsVersion NextMajorVersion => new CmsVersion(fMajor + 1);

        public CmsVersion NextMinorVersion => new CmsVersion(fMajor, fMinor + 1);

        /// <summary>
        /// Never below 1.0: 3.5 gives 2.0, 1.2 gives 1.0.
        /// </summary>
        public CmsVersion PrevMajorVersion => new CmsVersion(Math.Max(fMajor - 1, 1));

        /// <summary>
        /// Never below x.1: 2.3 gives 2.2, 2.1 gives 2.1.
        /// </summary>
        public CmsVersion PrevMinorVersion => new CmsVersion(fMajor, Math.Max(fMinor - 1, 1));

        public bool Equals(CmsVersion other)
        {
            return other != null && fMajor == other.fMajor && fMinor == other.fMinor;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CmsVersion);
        }

        public override int GetHashCode()
        {
            return unchecked(fMajor * 397 ^ fMinor);
        }

        public override string ToString()
        {
            return fMajor + "." + fMinor;
        }

        private readonly int fMajor;
        private readonly int fMinor;
    }
}
