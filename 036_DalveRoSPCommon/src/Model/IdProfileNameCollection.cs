/*
 * Maps ids to profile names, treating two ids as one key when MatchByHeadId matches them.
 */
using System;
using System.Collections.Generic;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Model {
    public sealed class IdProfileNameCollection {
        private List<Tuple<IXId, string>> fCollection = new List<Tuple<IXId, string>>(); 
        
        public void AddOrUpdate(IXId xid, string profileName) {
            // Every entry matching the new id is removed first, so at most one pair per matching
            // key remains and the newest name wins.
            fCollection.RemoveAll(item => item.Item1.MatchByHeadId(xid));
            fCollection.Add(new Tuple<IXId, string>(xid, profileName));
        }

        public string FindProfileName(IXId xid) {
            var match = fCollection.Find(item => item.Item1.MatchByHeadId(xid));
            if (match != null) {
                return match.Item2;
            }
            return null;
        }
    }
}
