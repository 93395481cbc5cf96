/*
 * Progress window for fetch runs. It has the same display, progress, state and close members as
 * ISagaView but extends only IPurgeable, and UpdateProgress needs an explicit TextType.
 */
using System;
using DalveRo.Kit;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.App.Fetch {

  public interface IFetchView : IPurgeable {

    void Initialize(string message, System.Action cancel);

    void Display();

    void UpdateProgress(string msg, TextType type);

    void UpdateState(string state, System.Action close = null);

    void Close();
  }
}
