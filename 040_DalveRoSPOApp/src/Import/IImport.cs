/*
 * Starts an import of one package; unlike the other starters it takes no session but a report
 * callback that gets an object.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Import;

namespace DalveRo.SPO.App.Import {

  public interface IImport : IPurgeable {

    void StartProcess(Message src, ImportPackage pkg, System.Action<object> report);
  }
}
