/*
 * Saga view for managing schemes; its list cache page has update and close actions, and its output
 * page shows a message.
 */
using DalveRo.Kit;
using DalveRo.SPO.Domain.Scheme;

namespace DalveRo.SPO.App.Scheme {

  public interface ISchemesView: ISagaView, IPurgeable {

    void InitializeListCache(ManageSchemesPackage pkg, System.Action update, System.Action close);

    void InitializeOutput(string msg, System.Action cancel);
  }
}
