/*
 * Saga view for retracting, given the action to run and a cancel action.
 */
using System;
using DalveRo.Kit;

namespace DalveRo.SPO.App.Retract {

  public interface IRetractView: ISagaView, IPurgeable {

    void Initialize(Action revert, System.Action cancel);
  }
}
