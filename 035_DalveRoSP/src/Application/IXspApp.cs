/*
 * Dual COM interface through which a host starts the app with an untyped connector object, stops
 * it, and reads its IConnector.
 */
using System;
using System.Runtime.InteropServices;
using DalveRo.SP.Connector;

namespace DalveRo.SP.Application {

  [ComVisible(true)]
  [Guid("9A12C032-C157-4B08-810F-AB6D09E29F32")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IXspApp {
    [DispId(0)]
    void Start(Object authorConnector);

    [DispId(1)]
    void Stop();

    [DispId(2)]
    IConnector Connector { get; }

  }
}
