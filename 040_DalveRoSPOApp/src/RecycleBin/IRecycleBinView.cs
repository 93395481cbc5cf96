/*
 * Saga view for a site's recycle bin, listing items with a cancel action; its output page has
 * go-back and close actions.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.App.RecycleBin {

  public interface IRecycleBinView: ISagaView, IPurgeable {

    void Initialize(CmsSite site, IEnumerable<IRecycledItem> items, System.Action cancel);

    void InitializeOutput(System.Action goback, System.Action close);
  }
}
