/*
 * Saga view for exporting, with two setups. One takes the package, its input, a callback that gets
 * the input, and a close action. The other takes an output message and a cancel action.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Export;

namespace DalveRo.SPO.App.Export {

  public interface IExportView: ISagaView, IPurgeable {

    void InitializeExport(
      ExportPackage                 pkg, 
      ExportInput                   input, 
      Action<ExportInput>           export, 
      System.Action                 close);

    void InitializeOutput(string msg, System.Action cancel);
  }
}
