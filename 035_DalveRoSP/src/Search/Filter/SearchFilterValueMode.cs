namespace DalveRo.SP.Search.Filter
{
    /// <summary>
    /// Hidden means the operator takes no value; Date picks a date editor.
    /// </summary>
    public enum SearchFilterValueMode
    {
        Text,
        Hidden,
        Date,
        // A choice field picks one of its choices.
        Choice,

        // Names the filter view model and the value converter use for free text entry.
        Textbox = Text,
        String = Text
    }
}
