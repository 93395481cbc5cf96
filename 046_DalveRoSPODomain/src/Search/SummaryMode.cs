namespace DalveRo.SPO.Domain.Search
{
    /// <summary>
    /// Values of SearchInput.ResultsSummaryMode, the results grid's row-details modes: hidden,
    /// always visible, visible for the selected row.
    /// </summary>
    public static class SummaryMode
    {
        public const int Hidden = 0;
        public const int Visible = 1;
        public const int ShowActive = 2;
    }
}
