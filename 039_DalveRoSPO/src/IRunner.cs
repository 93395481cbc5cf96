/*
 * Declares the COM dual interface a host uses to drive the runner: initialize it, connect targets,
 * run named actions, shut down, and trigger a collection or a dump.
 */
namespace DalveRo.SPO {
  using System.Runtime.InteropServices;
  using DalveRo.SPO.Common;

  [ComVisible(true)]
  [Guid("48618FCF-2AE8-498D-A33A-B5E32089615E")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IRunner {
    [DispId(0)]
    string Initialize(object env);

    [DispId(1)]
    void Connect(IConnectable target, object env);

    [DispId(2)]
    void Shutdown();

    [DispId(3)]
    string Execute(object args);

    [DispId(1000)]
    void GC();

    [DispId(1001)]
    void Dump();
  }
}
