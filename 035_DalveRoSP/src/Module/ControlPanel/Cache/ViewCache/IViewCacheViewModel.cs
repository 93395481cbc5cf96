/*
 * View-cache list that adds pin and unpin operations to the base cache list.
 */
using DalveRo.SP.Module.ControlPanel.Base;

namespace DalveRo.SP.Module.ControlPanel.Cache.ViewCache {

  internal interface IViewCacheViewModel : ICacheViewModel {

    void PinItems();

    void UnpinItems();
  }

}
