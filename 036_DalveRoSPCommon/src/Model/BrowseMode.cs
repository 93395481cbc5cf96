/*
 * Bit flags choosing what a browser shows; LeafOnly is zero, so it means that no flag is set.
 */
using System;

namespace DalveRo.SP.Common.Model
{
    [Flags]
    public enum BrowseMode
    {
        LeafOnly = 0,
        ContainerOnly = 1 << 0,
        Proxy = 1 << 1,
        /// <summary>
        /// All is 3, both bits set.
        /// </summary>
        All = ContainerOnly | Proxy,

        // The folder pickers browse containers only.
        Folder = ContainerOnly,
        Folders = ContainerOnly
    }
}
