/*
 * Dual COM factory that loads an assembly by path, loads configuration from an app-data directory
 * and config file, and creates the app from an environment and UI host.
 */
using System;
using System.Runtime.InteropServices;

namespace DalveRo.SP {

  [ComVisible(true)]
  [Guid("1040E54A-113C-4695-B0B5-AD1CC29E9A27")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IXspFactory {

    [DispId(0)]
    bool LoadAssembly(Object assemblyPath);

    [DispId(1)]
    Object LoadConfiguration(String xmAppDataDir, String configFilePath);

    [DispId(2)]
    Application.IXspApp CreateApp(Object env, Object uihost);

  }
}
