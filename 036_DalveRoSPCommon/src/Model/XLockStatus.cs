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

        /// <summary>
        /// Checked out to me with no local copy yet; it becomes MyLock once the content is cached.
        /// </summary>
        Pending = MetaLock,

        /// <summary>
        /// A new file checked in: it holds no lock.
        /// </summary>
        CheckedInNewFile = 7,

        // The names the data layer, the connector and the views use for the same states: no lock;
        // checked out to me with the content here; checked out to someone else; checked out to
        // me on the server with no local copy; held on this machine only.
        None = NoLock,
        Unlocked = NoLock,
        IsNotLocked = NoLock,
        LockMe = MyLock,
        LockedByMe = MyLock,
        Locked = MyLock,
        CheckedOut = MyLock,
        IsLockedBySelf = MyLock,
        IsLockedByOwner = MyLock,
        LockedByOthers = OtherLock,
        LockedByAnother = OtherLock,
        IsLockedByOther = OtherLock,
        IsLockedByOthers = OtherLock,
        LockedByMeNoCache = MetaLock,
        LockRestricted = MetaLock,
        RemoteLocked = MetaLock,
        IsLockedByOwnerInSharedCache = MetaLock,
        IsLockedByLargeFile = LocalLock,
        IsLockedByOwnerInPersonalCache = LocalLock
    }
}
