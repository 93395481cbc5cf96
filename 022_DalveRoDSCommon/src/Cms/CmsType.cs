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
        Vdm,
        // The names the callers of other revisions use for the same kinds.
        NA = None, Real = None, Error = None, Invalid = None,
        CmsFolder = Folder,
        File = Document,
        VirtualDocument = Vdm, CmsVdm = Vdm, Model = Vdm, View = Vdm, Viewset = Vdm
    }
}
