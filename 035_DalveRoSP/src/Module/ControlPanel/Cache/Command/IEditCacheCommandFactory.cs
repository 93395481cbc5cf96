namespace DalveRo.SP.Module.ControlPanel.Cache.Command
{
    /// <summary>
    /// The commands of the edit cache page.
    /// </summary>
    internal interface IEditCacheCommandFactory : ICacheCommandFactory
    {
    }
}
