/*
 * Lets the runtime find assemblies in extra folders. The constructor indexes the *.dll files of
 * each given folder and hooks AppDomain.AssemblyResolve, which the runtime raises only after its
 * own probing fails. Dispose unhooks the handler, so resolution works only while an instance is
 * alive and not disposed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DalveRo.Library.Extension;

namespace DalveRo.Library
{
  public sealed class LibraryResolver : ILibraryResolver
  {
    /// <summary>
    /// Lookups ignore case under the current culture.
    /// </summary>
    private readonly IDictionary<string, string> fAssemblyFiles = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

    public LibraryResolver(IEnumerable<string> asmFolders)
    {
      asmFolders.ForEach(_DiscoverAssemblies);
      _RegisterResolveHandler();
    }

    public void Dispose()
    {
      _UnregisterResolveHandler();
    }

    #region Implementation

    private Assembly _OnAssemblyResolve(object sender, ResolveEventArgs args)
    {
      // Only the simple name is matched, so a request for any version or public key maps to the
      // one indexed file. Returning null lets the load fail as it would have without this handler.
      var asmPath = _GetAssemblyPath(args.Name);
      return asmPath != null ? _LoadAssembly(asmPath) : null;
    }

    private void _DiscoverAssemblies(string asmFolder)
    {
      fAssemblyFiles.AddOrUpdate(asmFolder.ToFileCatalog("*.dll"));
    }

    private string _GetAssemblyPath(string asmFullName)
    {
      var asmName = new AssemblyName(asmFullName).Name;
      return fAssemblyFiles.ContainsKey(asmName) ? fAssemblyFiles[asmName] : null;
    }

    private void _RegisterResolveHandler()
    {
      AppDomain.CurrentDomain.AssemblyResolve += _OnAssemblyResolve;
    }

    private void _UnregisterResolveHandler()
    {
      AppDomain.CurrentDomain.AssemblyResolve -= _OnAssemblyResolve;
    }

    private static Assembly _LoadAssembly(string asmPath)
    {
      return Assembly.LoadFrom(asmPath);
    }

    #endregion
  }
}
