/*
 * Confirmation view for clearing the work set; it takes the delEntries flag and the action to run,
 * and Display shows it.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.Delete {

  public interface IClearWorkSetView: IPurgeable {

    void Initialize(bool delEntries, System.Action action);

    void Display();
  }
}
