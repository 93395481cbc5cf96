using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Cache.EditCache
{
    /// <summary>
    /// The edit cache page: the documents checked out here.
    /// </summary>
    internal interface IEditCacheViewModel : ICacheViewModel
    {
    }
}
