/*
 * COM-visible dual interface through which an object receives a feed and an environment.
 */
using System.Runtime.InteropServices;

namespace DalveRo.SPO.Common {
  [ComVisible(true)]
  [Guid("B60F5CCB-9F1E-40AE-8206-C43BD9CD80B8")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IConnectable {
    void Connect(object feed, object env);
  }
}
