/*
 * Saga view for publishing; its publish callback gets a string.
 */
using System;
using DalveRo.Kit;

namespace DalveRo.SPO.App.Publish {

  public interface IPublishView: ISagaView, IPurgeable {

    void Initialize(Action<string> publish, System.Action cancel);
  }
}
