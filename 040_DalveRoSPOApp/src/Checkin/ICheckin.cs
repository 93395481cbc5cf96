/*
 * Starts a check-in of one or more packages from a source message over a given session; the
 * implementation can be purged.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Checkin;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.App.Checkin {

  public interface ICheckin : IPurgeable {

    void StartProcess(Message src, IEnumerable<CheckinPackage> pkgs, ISession session);
  }
}
