/*
 * Lets the app domain load assemblies from chosen folders that normal probing misses. Construction
 * catalogs the .dll files in each existing folder and then hooks AssemblyResolve. On each failed
 * load, the requested simple name is matched case-insensitively against that catalog, and the
 * matching file is loaded from its path. Dispose removes the hook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalveRo.Kit.Extensions;

namespace DalveRo.Kit.Utils
{
    public sealed class LibraryResolver : IDisposable
    {
        public LibraryResolver(string asmFolder) : this(new[] {asmFolder})
        {
        }

        private readonly IDictionary<string, string> fAssemblyFiles =
            new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        public LibraryResolver(IEnumerable<string> asmFolders)
        {
            asmFolders.ForEach(_DiscoverAssemblies);

            _RegisterResolveHandler();
        }

        public void Dispose()
        {
            _UnregisterResolveHandler();
        }

        private Assembly _OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var asmPath = _GetAssemblyPath(args.Name);

            // Returning null lets the runtime try other handlers or fail the load.
            return asmPath == null ? null : _LoadAssembly(asmPath);
        }

        private void _DiscoverAssemblies(string asmFolder)
        {
            if (!Directory.Exists(asmFolder))
                return;

            fAssemblyFiles.AddOrUpdate(asmFolder.ToFileCatalog("*.dll"));
        }

        private string _GetAssemblyPath(string asmFullName)
        {
            var asmName = new AssemblyName(asmFullName).Name;

            return (fAssemblyFiles.ContainsKey(asmName)) ? (fAssemblyFiles[asmName]) : (null);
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
    }
}
