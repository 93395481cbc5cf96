/*
 * Fetch profiles for one list, kept in a dictionary keyed by profile name. A named lookup uses
 * that profile, or the built-in CAML values when the name is unknown. A null name uses the profile
 * flagged as default, or the built-in values when none is flagged. An unknown name therefore skips
 * the default profile entirely.
 */
using System.Collections.Generic;
using System.Linq;

using System;
using DalveRo.Library.X;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Common.Profile;
using DalveRo.SP.Data.Core;

namespace DalveRo.SP.Data.Profile
{
    internal sealed class SpFetchProfileCollection
    {
        private readonly IDictionary<string, IFetchProfile> fProfiles = new Dictionary<string, IFetchProfile>();

        public void AddOrUpdateProfile(IFetchProfile profile)
        {
            // A profile with the same name replaces the earlier one. Names compare ordinally,
            // case-sensitively, and a null name throws.
            fProfiles[profile.Name] = profile;
        }

        public IEnumerable<string> QueryFieldNames(string profileName)
        {
            if (profileName != null)
            {
                IFetchProfile profile;
                // An unknown name falls back to the built-in field names, not to the default
                // profile.
                return fProfiles.TryGetValue(profileName, out profile) ? profile.FieldNames : SpCaml.BuildInFetchFieldNames;
            }
            return _QueryDefaultFieldNames();
        }

        public string FindQueryXml(string profileName)
        {
            if (profileName != null)
            {
                IFetchProfile profile;
                return fProfiles.TryGetValue(profileName, out profile) ? profile.QueryXml : SpCamlFactory.BuildInViewQueryXml;
            }
            return _FindDefaultQueryXml();
        }

        public string FindListItemQueryXml(Guid id, string profileName)
        {
            if (profileName != null)
            {
                IFetchProfile profile;
                // The Guid overload builds the item query from an id; the string overload below
                // builds it from a name.
                return fProfiles.TryGetValue(profileName, out profile) ? profile.ListItemQueryXml(id) : SpCamlFactory.BuildInListItemQueryXml(id);
            }
            return _FindDefaultListItemQueryXml(id);
        }

        public string FindListItemQueryXml(string name, string profileName)
        {
            if (profileName != null)
            {
                IFetchProfile profile;
                return fProfiles.TryGetValue(profileName, out profile) ? profile.ListItemQueryXml(name) : SpCamlFactory.BuildInListItemQueryXml(name);
            }
            return _FindDefaultListItemQueryXml(name);
        }

        private IFetchProfile _DefaultProfile
        {
            // If several profiles are flagged as default, the one returned depends on dictionary
            // order, which is unspecified.
            get { return fProfiles.Values.FirstOrDefault(p => p.IsDefault); }
        }

        private IEnumerable<string> _QueryDefaultFieldNames()
        {
            var defaultProfile = _DefaultProfile;
            return defaultProfile != null ? defaultProfile.FieldNames : SpCaml.BuildInFetchFieldNames;
        }

        private string _FindDefaultQueryXml()
        {
            var defaultProfile = _DefaultProfile;
            return defaultProfile != null ? defaultProfile.QueryXml : SpCamlFactory.BuildInViewQueryXml;
        }

        private string _FindDefaultListItemQueryXml(Guid id)
        {
            var defaultProfile = _DefaultProfile;
            // The id is passed through unchanged to whichever source answers.
            return defaultProfile != null ? defaultProfile.ListItemQueryXml(id) : SpCamlFactory.BuildInListItemQueryXml(id);
        }

        private string _FindDefaultListItemQueryXml(string name)
        {
            var defaultProfile = _DefaultProfile;
            return defaultProfile != null ? defaultProfile.ListItemQueryXml(name) : SpCamlFactory.BuildInListItemQueryXml(name);
        }
    }
}
