/*
 * Saga view for renaming, given the current name and a callback that gets the new one.
 */
using System;
using DalveRo.Kit;

namespace DalveRo.SPO.App.Rename {

  public interface IRenameView: ISagaView, IPurgeable {

    void Initialize(string name, Action<string> rename, System.Action cancel);
  }
}
