/*
 * Starts reverting a set of packages over a session.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Revert;

namespace DalveRo.SPO.App.Revert {

  public interface IRevert : IPurgeable {

    void StartProcess(Message src, IEnumerable<RevertPackage> pkgs, ISession session);
  }
}
