/*
 * Loads a session's recycle bin, and restores or deletes chosen recycled items, each call starting
 * from a source message.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.RecycleBin;

namespace DalveRo.SPO.App.RecycleBin {

  public interface IRecycleBin : IPurgeable {

    void Fetch(Message src, ISession session);

    void Restore(Message src, IEnumerable<IRecycledItem> items, ISession session);

    void Delete(Message src, IEnumerable<IRecycledItem> items, ISession session);
  }
}
