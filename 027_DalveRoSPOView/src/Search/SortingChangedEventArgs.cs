using System;

namespace DalveRo.SPO.View.Search
{
    /// <summary>
    /// Tells the results view's listeners that the sort changed (ClearSort raises it).
    /// </summary>
    public sealed class SortingChangedEventArgs : EventArgs
    {
    }
}
