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
        SameVersion = 3
    }
}
