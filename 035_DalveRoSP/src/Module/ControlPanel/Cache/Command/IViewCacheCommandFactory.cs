namespace DalveRo.SP.Module.ControlPanel.Cache.Command
{
    /// <summary>
    /// The commands of the view cache page.
    /// </summary>
    internal interface IViewCacheCommandFactory : ICacheCommandFactory
    {
    }
}
