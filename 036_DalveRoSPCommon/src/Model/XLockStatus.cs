using System;

namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// OtherLock and LocalLock share bits with the lower values, so compare by equality.
    /// </summary>
    [Flags]
    public enum XLockStatus
    {
        Invalid = 0,
        NoLock = 1,
        MyLock = 2,
        OtherLock = 3,
        MetaLock = 4,
        LocalLock = 5,
    }
}
