namespace DalveRo.Library.Model
{
    /// <summary>
    /// Controls which links get rewritten when documents move.
    /// </summary>
    public enum LinkUpdateMode
    {
        DontUpdate,
        LinksInScope,
        AllLinks,

        // Names TransferConfig uses for the same modes.
        Off = DontUpdate,
        ByAttribute = LinksInScope
    }
}
