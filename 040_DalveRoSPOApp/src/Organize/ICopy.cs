/*
 * Starts copying a set of packages over a session with the given copy input.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Copy;

namespace DalveRo.SPO.App.Organize {

  public interface ICopy : IPurgeable{

    void StartProcess(Message src, IEnumerable<CopyPackage> pkgs, ISession session, CopyInput input);
  }
}
