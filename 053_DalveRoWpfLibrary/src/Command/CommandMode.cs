namespace DalveRo.Wpf.Library.Command
{
    /// <summary>
    /// The situation commands are refreshed for; each provider picks the commands it offers by it.
    /// </summary>
    public enum CommandMode
    {
        General,
        Single,
        Collection,
        Editable,
        Compare,
        Simple,
        Advance,
        Execute,
        Dynamic,
        CommandItem,
        Invalidate,
        OpenForDialog
    }
}
