namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// How references to server items are written.
    /// </summary>
    public enum SpRefMode
    {
        IdMode = 0,
        AbsoluteMode = 1,
        NixMode = 2,

        // The link converter's names: full addresses, or paths relative to the server.
        Absolute = AbsoluteMode,
        ServerRelative = NixMode,
    }
}
