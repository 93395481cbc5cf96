/*
 * Keeps one profile collection per list, finding a list's collection by guid so different id
 * instances of the same list share it. Writes create the collection on first use. Each query
 * resolves the collection and delegates to it, returning built-in CAML values when the list has
 * none. Leaving profileName null asks for the default profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Core;

namespace DalveRo.SP.Data.Profile
{
    /// <summary>
    /// Profile collections kept per list. Writes and reads take the lock.
    /// </summary>
    internal sealed class SpFetchProfileManager : IFetchProfileManager
    {
        /// <summary>
        /// SpId does not override Equals or GetHashCode, so this dictionary compares SpId keys by
        /// reference.
        /// </summary>
        private readonly IDictionary<IXId, SpFetchProfileCollection> fProfiles = new Dictionary<IXId, SpFetchProfileCollection>();

        private readonly object fLock = new object();
        
        public void AddOrUpdateProfile(IXId listId, IFetchProfile profile)
        {
            lock (fLock)
            {
                // Finding and creating under one lock keeps two writers from storing two
                // collections for the same list.
                var profileCollection = _FindOrCreateProfileCollection(listId);
                profileCollection.AddOrUpdateProfile(profile);
            }
        }

        public IEnumerable<string> QueryFieldNames(IXId listId, string profileName = null)
        {
            var profileCollection = this[listId];
            // With no collection for the list, the built-in names are returned whatever profile
            // was named.
            return profileCollection != null ? profileCollection.QueryFieldNames(profileName) : SpCaml.BuildInFetchFieldNames;
        }

        public string FindQueryXml(IXId listId, string profileName = null)
        {
            var profileCollection = this[listId];
            return profileCollection != null ? profileCollection.FindQueryXml(profileName) : SpCamlFactory.BuildInViewQueryXml;
        }

        public string FindListItemQueryXml(IXId listId, Guid id, string profileName = null)
        {
            var profileCollection = this[listId];
            return profileCollection != null ? profileCollection.FindListItemQueryXml(id, profileName) : SpCamlFactory.BuildInListItemQueryXml(id);
        }

        public string FindListItemQueryXml(IXId listId, string name, string profileName = null)
        {
            var profileCollection = this[listId];
            return profileCollection != null ? profileCollection.FindListItemQueryXml(name, profileName) : SpCamlFactory.BuildInListItemQueryXml(name);
        }

        /// <summary>
        /// Reads use the dictionary's own key equality first, then the head-id matching that
        /// writes use.
        /// </summary>
        private SpFetchProfileCollection this[IXId xid]
        {
            get
            {
                lock (fLock)
                {
                    SpFetchProfileCollection profileCollection;
                    // An exact key hit returns at once. Otherwise another id instance with the
                    // same guid is found by the scan below.
                    if (fProfiles.TryGetValue(xid, out profileCollection))
                    {
                        return profileCollection;
                    }
                    // The stored id's MatchByHeadId returns false for any id that is not an SpId,
                    // so such ids are found only by exact key.
                    var fullKey = fProfiles.Keys.FirstOrDefault(id => id.MatchByHeadId(xid));
                    return fullKey != null ? fProfiles[fullKey] : null;
                }
            }
        }

        private SpFetchProfileCollection _FindOrCreateProfileCollection(IXId xid)
        {
            // Always called inside the lock taken by AddOrUpdateProfile.
            var fullKey = fProfiles.Keys.FirstOrDefault(id => id.MatchByHeadId(xid));
            if (fullKey == null)
            {
                fProfiles[xid] = new SpFetchProfileCollection();
            }
            // Returns the collection of an existing id with the same guid, or the one just stored
            // under the given id.
            return fProfiles[fullKey ?? xid];
        }
    }
}
