/*
 * Starts moving a set of packages over a session with the given move input.
 */
using System.Collections.Generic;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Move;

namespace DalveRo.SPO.App.Organize {

  public interface IMove : IPurgeable {

    void StartProcess(Message src, IEnumerable<MovePackage> pkgs, ISession session, MoveInput input);
  }
}
