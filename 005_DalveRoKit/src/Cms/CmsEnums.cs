namespace DalveRo.Kit.Cms
{
    /// <summary>
    /// Member order fixes the underlying values; View is 0 and the default.
    /// </summary>
    public enum OpenMode
    {
        View,
        Edit
    }

    /// <summary>
    /// NoLock is 0, the default value.
    /// </summary>
    public enum CmsLock
    {
        NoLock,
        MyLock,
        MetaLock,
        OtLock,
        // The names SPO callers of other revisions give the same four states (not checked out;
        // checked out to me with the copy here; to me elsewhere; to another user).
        None = NoLock, Unlocked = NoLock, Published = NoLock, ByDefault = NoLock,
        My = MyLock, LockedByMe = MyLock, LockedByYou = MyLock, Checked = MyLock, Edit = MyLock, MineAndCached = MyLock,
        ByCheckOut = MyLock,
        Meta = MetaLock, LockedBySelf = MetaLock, NotLocked = MetaLock, WorkSet = MetaLock, MineAndLocal = MetaLock,
        Other = OtLock, LockedByOther = OtLock, LockedByOthers = OtLock, LockedByAnother = OtLock, ByWebConfig = OtLock
    }

    public enum CmsVersionScheme
    {
        None,
        Major,
        Minor,
        MajorWithMinor = Minor
    }

    /// <summary>
    /// Major and Minor sit in a different order than in CmsVersionScheme, so their numeric values
    /// differ between the two enums.
    /// </summary>
    public enum CmsVersionMode
    {
        Current,
        Minor,
        Major,
        None
    }
}
