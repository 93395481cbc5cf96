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

        // The slots by the names the search commands and the plan manager give them; the default
        // host (the adjacent pane) is no particular slot.
        Control = Container1,
        Embed = Container2,
        Dialog = Container3,
        Browser = Container4,
        Click = Container1,
        Find = Container2,
        Expand = Container3,
        Plan = Container4,
        DEFAULT = None,
        AdjacentPane = None,
    }
}
