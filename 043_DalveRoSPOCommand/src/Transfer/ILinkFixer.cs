namespace DalveRo.SPO.Command.Transfer
{
    /// <summary>
    /// Turns the local path of an imported file into the link value written in the documents that
    /// refer to it, under the library folder cmsBase.
    /// </summary>
    internal interface ILinkFixer
    {
        string Patch(string path, string basepath, string cmsBase);

        string Patch(string relPath, string cmsBase);
    }

    /// <summary>
    /// The URL forms of the link value, used for Markdown links.
    /// </summary>
    internal interface ILinkUrlFixer
    {
        string PatchAsUrl(string path, string basepath, string cmsBase);

        string PatchAsAbsUrl(string relPath, string cmsBase);
    }
}
