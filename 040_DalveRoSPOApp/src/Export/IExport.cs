/*
 * Starts exporting a single package from a source message over a session.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;
using DalveRo.SPO.Domain.Export;

namespace DalveRo.SPO.App.Export {
  public interface IExport : IPurgeable {

    void StartProcess(Message src, ExportPackage pkg, ISession session);
  }
}
