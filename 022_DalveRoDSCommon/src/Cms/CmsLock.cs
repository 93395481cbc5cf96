namespace DalveRo.DS.Common.Cms
{
    /// <summary>
    /// Lock state: held by the current user, held by another user, or not locked.
    /// </summary>
    public enum CmsLock
    {
        MyLock,
        OtLock,
        NoLock,
        // The names the callers of other revisions use for the same three states.
        LockedByMe = MyLock, Self = MyLock, Editor = MyLock, AtMe = MyLock, CheckedOut = MyLock,
        LockedByOther = OtLock, Other = OtLock, Remote = OtLock, ByOthers = OtLock, ToOthers = OtLock,
        Locked = OtLock, RemoteLock = OtLock,
        None = NoLock, CheckedIn = NoLock
    }
}
