/*
 * Saga view for reverting, given revert and cancel actions.
 */
using System;
using DalveRo.Kit;

namespace DalveRo.SPO.App.Revert {

  public interface IRevertView: ISagaView, IPurgeable {

    void Initialize(Action revert, System.Action cancel);
  }
}
