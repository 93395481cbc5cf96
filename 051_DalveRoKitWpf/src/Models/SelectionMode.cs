using System;

namespace DalveRo.Kit.Wpf.Models
{
    /// <summary>
    /// What a selection dialog lets the user pick, and how many.
    /// </summary>
    [Flags]
    public enum SelectionMode
    {
        Document = 1,
        Container = 2,
        Folder = 4,
        SingleList = 8,
        Multiple = 16,
        Entry = 32
    }
}
