namespace DalveRo.SP.Common.Model
{
    /// <summary>
    /// Slot a search result is placed in; None means no slot.
    /// </summary>
    public enum SearchResultHostId
    {
        None = 0,
        Container1 = 1,
        Container2 = 2,
        Container3 = 3,
        Container4 = 4,
    }
}
