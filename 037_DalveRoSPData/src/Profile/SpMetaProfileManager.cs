/*
 * Keeps one meta profile per list, matching ids by head id rather than by full equality, and
 * guards every access with a single lock.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.SP.Common.Profile;
using DalveRo.Library.Feature;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Data.Profile
{
//  ----------------------------------------------------------------------------
//  SpMetaProfileManager
//  ----------------------------------------------------------------------------
	internal sealed class SpMetaProfileManager : IMetaProfileManager, IResetable
	{
		private readonly Dictionary<IXId, IMetaProfile> fProfiles = new Dictionary<IXId, IMetaProfile>();
		private readonly object fLock = new object();

		public void Reset()
		{
			lock (fLock) {
				fProfiles.Clear();
			}
		}

		public void AddOrUpdateDisplayProfile(IXId listId, IMetaProfile profile)
		{
			lock (fLock) {
				// Removes any entry whose key matches by head id, so the same list under a
				// different full id replaces its old entry instead of adding a second one.
				var keyId = _FindKeyVyHeadId(listId);
				if (keyId != null) {
					fProfiles.Remove(keyId);
				}
				fProfiles[listId] = profile;
			}
		}

		public IMetaProfile SelectProfile(IXId listId)
		{
			lock (fLock) {
				var keyId = _FindKeyVyHeadId(listId);
				return keyId != null ? fProfiles[keyId] : null;
			}
		}

		private IXId _FindKeyVyHeadId(IXId listId)
		{
			// A linear scan that returns the first key matching by head id, or null.
			return fProfiles.Keys.FirstOrDefault(id => id.MatchByHeadId(listId));
		}
	}
}
