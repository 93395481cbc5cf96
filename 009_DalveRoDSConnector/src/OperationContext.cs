using System.Collections.Generic;
using DalveRo.Kit.Extensions;

namespace DalveRo.DS.Connector {
    ///<summary>Maintains a per-operation record of certain data</summary>
    internal sealed class OperationContext {
        /// <summary>
        /// Keys are resource paths without anchor; values are the ids they were converted into.
        /// </summary>
        private Dictionary<string, string> fIdIdMap = new Dictionary<string, string>();
        private Dictionary<string, string> fIdPathMap = new Dictionary<string, string>();
        /// <summary>
        /// Nesting depth: Start and Reset pair up, and the maps live only while this stays above
        /// zero.
        /// </summary>
        private int fActive;

        ///<summary>Starts a context</summary>
        public void Start () {
            // Clamp so a stray extra Reset cannot leave the depth negative and swallow the next
            // Start.
            if (fActive < 0)
                fActive = 0;
            fActive++;
        }

        ///<summary>Ends a context</summary>
        public void Reset () {
            fActive--;
            // Only the outermost Reset clears the maps, so nested operations share one record.
            if (fActive <= 0) {
                fIdIdMap.Clear();
                fIdPathMap.Clear();
                // An unmatched Reset would drive the depth below zero; pin it back at zero.
                fActive = 0;
            }
        }

        ///<summary>Attempts to obtain the previously fetched path to the id</summary>
        public string FindFetchResult (string cacheId) {
            // Outside an active context nothing is cached, so lookups always miss.
            if (fActive <= 0) return null;
            return fIdPathMap.SafeGet(cacheId);
        }
        ///<summary>Stores the path the resource with the given id was successfully fetched to</summary>
        public void RecordFetchResult (string cacheId, string filepath) {
            // Recording outside a context is silently dropped rather than kept for later.
            if (fActive <= 0) return;
            fIdPathMap[cacheId] = filepath;
        }
        ///<summary>Attempts to resolve the id to a previously resolved value</summary>
        public string FindResourceId (string resourceId) {
            if (fActive <= 0) return null;
            var r = new ResourceId(resourceId);
            // The anchor is dropped, so "a.xml#x" and "a.xml#y" resolve through the same entry.
            var k = r.Path;
            var a = fIdIdMap.SafeGet(k);
            if (a == null)
                return a;
            // Follows at most one further hop: with a->b and b->c, "a" yields "c"; with only a->b
            // it yields "b".
            return fIdIdMap.SafeGet(a) ?? a;
        }
        ///<summary>Stores a mapping from one id to another that was previously converted into the first</summary>
        public void RecordResourceIdMapping (string fromId, string toId) {
            if (fActive <= 0) return;
            fIdIdMap[fromId] = toId;
        }
    }//OperationContext
}//ns
