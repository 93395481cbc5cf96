/*
 * Starts renaming one package over a session.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Rename;

namespace DalveRo.SPO.App.Rename {

  public interface IRename : IPurgeable {

    void StartProcess(Message src, RenamePackage pkg, ISession session);
  }
}
