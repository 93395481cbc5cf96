/*
 * Starts retracting a set of packages over a session with a comment string.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Retract;
using DalveRo.SPO.Domain.Connect;
using System.Collections.Generic;

namespace DalveRo.SPO.App.Retract {

  public interface IRetract : IPurgeable {

    void StartProcess(Message src, IEnumerable<RetractPackage> pkgs, ISession session, string comment);
  }
}
