/*
 * Keeps the Autofac lifetime scope it was built with until Purge, and has a helper that writes a
 * sequence of lines to a file under a debug folder; Dump has an empty body.
 */
using Autofac;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DalveRo.Kit;

namespace DalveRo.DS.Resman
{
    /** Debug
     *  Dump important classes for debugging
     * sole instance
     */
    public sealed class Debug : IPurgeable
    {
// constructor/destructor
        public Debug(ILifetimeScope scope)
        {
            fScope = scope;
        }
// public
        #region IPurgeable
        public void Purge()
        {
            fScope = null;
        }
        #endregion
        public void Dump(string debugPath, string prefix)
        {
        }
// private
        #region _Write
        private void _Write(string debugPath, string filename, IEnumerable<string> strs)
        {
            // Path.Combine joins the folder and file name; a rooted filename replaces debugPath.
            string path = Path.Combine(debugPath, filename);
            // A null sequence writes no file; otherwise WriteAllLines overwrites any existing
            // file.
            if (strs != null)
            {
                File.WriteAllLines(path, strs);
            }
        }
        #endregion
// attributes
        private ILifetimeScope fScope;
    }
}
