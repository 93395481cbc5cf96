/*
 * Saga view for importing, set up with the package, its input, an import scheme and a callback
 * that gets the input. It can switch to an output page with an optional cancel action, and
 * Complete hands it a closing action.
 */
using System;
using DalveRo.Kit;
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Import;

namespace DalveRo.SPO.App.Import {

  public interface IImportView: ISagaView, IPurgeable {

    void Initialize(
      ImportPackage                     pkg, 
      ImportInput                       input,
      ImportScheme                      scheme,
      Action<ImportInput>               import);

    void ShowOutputPage(System.Action cancel = null);

    void Complete(System.Action action);
  }
}
