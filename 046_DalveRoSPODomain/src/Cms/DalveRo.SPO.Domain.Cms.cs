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
        FormsBased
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
        DocumentLink
    }
}
