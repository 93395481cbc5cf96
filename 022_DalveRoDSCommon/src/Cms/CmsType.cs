namespace DalveRo.DS.Common.Cms
{
    /// <summary>
    /// Kind of repository item. Mixed stands for a selection of more than one kind.
    /// </summary>
    public enum CmsType
    {
        None,
        Mixed,
        Cabinet,
        Folder,
        Document,
        Vdm
    }
}
