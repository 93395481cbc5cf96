namespace DalveRo.DS.Import
{
    /// <summary>
    /// The import page has what it needs from the schema (types and formats).
    /// </summary>
    internal sealed class ImportPageReady
    {
    }
}
