namespace DalveRo.DS.Common.Cms
{
    /// <summary>
    /// Lock state: held by the current user, held by another user, or not locked.
    /// </summary>
    public enum CmsLock
    {
        MyLock,
        OtLock,
        NoLock
    }
}
