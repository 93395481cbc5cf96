/*
 * Writes diagnostic dumps of the shared ObjectDepot's pool and tree into a debug folder, resolving
 * the depot from the lifetime scope on every Dump call.
 */
using System.Collections.Generic;
using System.IO;

using Autofac;

using DalveRo.DS.Query.Depot;

using DalveRo.Kit;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Query
{
  public sealed class Debug : IPurgeable
  {
    public Debug(ILifetimeScope scope, string debugPath)
    {
      fScope = scope;
      DebugPath = debugPath;
      DebugPath.EnsureFolder();
    }

    /// <summary>
    /// After Purge the scope is null, so Dump must not be called again.
    /// </summary>
    public void Purge()
    {
      fScope = null;
    }

    public string DebugPath
    {
      get;
      private set;
    }

    public void Dump(string prefix)
    {
      fScope.Resolve<ObjectDepot>()
            .Dump((pool, tree) =>
                  {
                    // For the prefix "run1" this writes run1_pool.txt and run1_tree.txt in
                    // DebugPath. A null dump writes no file.
                    _Write(prefix + "_pool.txt", pool.Dump());
                    _Write(prefix + "_tree.txt", tree.Dump());
                  });
    }

    private void _Write(string filename, IEnumerable<string> strs)
    {
      string path = Path.Combine(DebugPath, filename);
      if (strs != null)
      {
        File.WriteAllLines(path, strs);
      }
    }

    private ILifetimeScope fScope;
  }
}
