namespace DalveRo.Library.Transfer
{
    /// <summary>
    /// Rewrites a link in a moved document so it points to the correct repository or local target.
    /// </summary>
    public interface ILinkPatcher
    {
        // generate patched full link
        // linkLocalPath: the Xml node holding the link
        // Note: If your link patcher depends on linkInstanceLocalPath, then it should NEVER be
        // used together with ChangePathElement because linkInstanceLocalPath will always  be
        // equal to linkInstanceLocalPath returned by ChangePath. To make it work, you need to
        // change this method and add a new parameter: ChangePathElement changePathElement
        // so that inside the method, we can call linkValue.ChangePath and get new link
        // and new fragment and finally call patcher.Patch.
        string Patch(string linkLocalPath, string localScopeBase, string cmsBase);
        /// <summary>
        /// Overload for a link that is already relative to the local scope.
        /// </summary>
        string Patch(string linkRelativeLocalPath, string cmsBase);
    }
}
