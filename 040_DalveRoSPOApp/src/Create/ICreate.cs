/*
 * Starts creating a folder or a file over a session; the package type picks the overload.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Create;

namespace DalveRo.SPO.App.Create {
  public interface ICreate : IPurgeable {

    void StartProcess(Message src, CreateFolderPackage package, ISession session);

    void StartProcess(Message src, CreateFilePackage package, ISession session);

  }
}
