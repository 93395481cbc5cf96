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
    }
}
