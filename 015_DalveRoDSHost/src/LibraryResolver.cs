/*
 * Answers assembly-load requests that the runtime cannot satisfy from *.dll files found in the
 * given folders, for the lifetime of an instance. The constructor catalogs each existing folder
 * and then hooks AppDomain.AssemblyResolve, and Dispose unhooks it. Requests are matched by simple
 * assembly name only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Host
{
    internal sealed class LibraryResolver : IDisposable
    {
        public LibraryResolver(string asmFolder)
            : this(new [] {asmFolder})
        {
        }

        public LibraryResolver(IEnumerable<string> asmFolders)
        {
            asmFolders.ForEach(_DiscoverAssemblies);
            _RegisterResolveHandler();
        }

        // IDisposable
        public void Dispose()
        {
            _UnregisterResolveHandler();
        }
        // IDisposable

        private Assembly _OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            return _LoadAssembly(_GetAssemblyPath(args.Name));
        }

        private void _DiscoverAssemblies(string asmFolder)
        {
            // Missing folders are skipped rather than failing construction.
            if (Directory.Exists(asmFolder))
                fAssemblyFiles.AddOrUpdate(asmFolder.ToFileCatalog("*.dll"));
        }

        private string _GetAssemblyPath(string asmFullName)
        {
            var asmName = new AssemblyName(asmFullName).Name;
            if (fAssemblyFiles.ContainsKey(asmName))
                return fAssemblyFiles[asmName];

            return null;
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
            // A null result tells the runtime that this handler cannot supply the assembly.
            if (asmPath == null)
                return null;

            return Assembly.LoadFrom(asmPath);
        }

        /// <summary>
        /// Keys compare case-insensitively, so a request for "foo" finds an entry cataloged as
        /// "Foo".
        /// </summary>
        private readonly IDictionary<string, string> fAssemblyFiles =
            new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
    }
}
