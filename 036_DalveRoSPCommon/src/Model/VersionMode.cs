using System;

namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// SameVersion is 3, the same bits as MajorVersion and MajorMinorVersion together, so compare
    /// by equality.
    /// </summary>
    [Flags]
    public enum VersionMode
    {
        NoVersion = 0,
        MajorVersion = 1,
        MajorMinorVersion = 2,
        SameVersion = 3,

        // The data layer's and views' names: a list without versioning (or none known) has no
        // versions; Major and Minor are the list's versioning; Last keeps the version as it is.
        None = NoVersion,
        Undefined = NoVersion,
        Disabled = NoVersion,
        Major = MajorVersion,
        Minor = MajorMinorVersion,
        Last = SameVersion
    }
}
