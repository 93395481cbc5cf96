namespace DalveRo.SP.Search.Filter
{
    /// <summary>
    /// Hidden means the operator takes no value; Date picks a date editor.
    /// </summary>
    public enum SearchFilterValueMode
    {
        Text,
        Hidden,
        Date
    }
}
