namespace DalveRo.Wpf.Library.Constructs
{
    /// <summary>
    /// Keys of the recycle bin's commands.
    /// </summary>
    public enum CommandActionKeys
    {
        RestoreRecycledItems = 1101,
        DeleteRecycledItems = 1102
    }
}
