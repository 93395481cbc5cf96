using System.Collections.Generic;
using DalveRo.Kit.Extensions;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.Domain.Cms
{
    /// <summary>
    /// None comes first, so it is the default value 0.
    /// </summary>
    public enum CmsAuth
    {
        None,
        Online,
        Windows,
        FormsBased,

        // Other names the document cache uses: claims (SAML) sign-in is forms-based, P3 is Windows.
        SAML = FormsBased,
        P3 = Windows
    }

    /// <summary>
    /// None is 0 and the default; Mixed sits beside the item kinds as a separate value.
    /// </summary>
    public enum CmsType
    {
        None,
        Mixed,
        Web,
        List,
        DocumentLibrary,
        Folder,
        DocumentSet,
        File,
        ListItem,
        DocumentLink,
        /// <summary>
        /// The whole work set, as a container of its entries.
        /// </summary>
        Workset,

        // Other names the parts use for the same kinds; each stands for the value it is set to.
        Unknown = None,
        Other = None,
        MultipleFolder = Mixed,
        WebSite = Web,
        Site = Web,
        OnlineProf = Web,
        ListDef = List,
        OtherLibrary = List,
        Library = DocumentLibrary,
        DocLibrary = DocumentLibrary,
        DocLib = DocumentLibrary,
        Subfolder = DocumentSet,
        StorageLocation = DocumentSet,
        Microsite = DocumentSet,
        DocSet = DocumentSet,
        Document = File,
        Page = File,
        Item = File,
        Link = DocumentLink,
        ContentRepository = Workset
    }
}
