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
        OtLock
    }

    public enum CmsVersionScheme
    {
        None,
        Major,
        Minor
    }

    /// <summary>
    /// Major and Minor sit in a different order than in CmsVersionScheme, so their numeric values
    /// differ between the two enums.
    /// </summary>
    public enum CmsVersionMode
    {
        Current,
        Minor,
        Major
    }
}
