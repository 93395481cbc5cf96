/*
 * Holds the display profiles of one list, keyed by profile name, together with that list's fields
 * profile, and turns a requested profile name into a selection of field infos and order infos. An
 * empty or null name falls back to the profile flagged as default. A selection maps names through
 * the fields profile, so UpdateFieldsProfile must have been called before any selection is made
 * from a known profile.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Extension;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Profile
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal sealed class DisplayProfileCollection
    {
        private readonly IDictionary<string, IDisplayProfile> fDisplayProfiles = new Dictionary<string, IDisplayProfile>();

        public IFieldsProfile FieldsProfile { get { return fFieldsProfile; } }

        public void UpdateFieldsProfile(IFieldsProfile profile)
        {
            fFieldsProfile = profile;
        }

        public void AddOrUpdateDisplayProfile(IDisplayProfile profile)
        {
            // A profile with the same name replaces the earlier one.
            fDisplayProfiles[profile.Name] = profile;
        }

        public IEnumerable<string> ProfileNames { get { return fDisplayProfiles.Keys; } }

        public IProfileSelection SelectProfile(string profileName, IEnumerable<string> extraFieldNames = null)
        {
            // A null list of extra names becomes an empty one so the Union below always has an
            // argument.
            extraFieldNames = extraFieldNames ?? new string[0];

            var selection = new DisplayProfileSelection();

            var selectedProfileName = _ProbeProfileName(profileName);

            // An unknown name, including the empty name from _ProbeProfileName, yields the default
            // selection with no fields, an empty name and no order infos.
            if (fDisplayProfiles.ContainsKey(selectedProfileName))
            {
                var found = fDisplayProfiles[selectedProfileName];
                // Union keeps the profile's own names first and drops duplicates, so the profile
                // fields "Title, Created" with extra names "Created, Author" give "Title, Created,
                // Author".
                var fieldNames = found.FieldNames.Union(extraFieldNames);
                selection.FieldInfoCollection = fFieldsProfile.MapToFieldInfoCollection(fieldNames);
                selection.SelectedProfileName = selectedProfileName;
                selection.OrderInfoCollection = found.OrderProfile.OrderInfoCollection;
            }
            return selection;
        }

        private IDisplayProfile _DefaultProfile
        {
            // If several profiles are flagged as default, the first one in the dictionary's
            // enumeration is taken.
            get { return fDisplayProfiles.Values.FirstOrDefault(p => p.IsDefault); }
        }

        private string _ProbeProfileName(string profileName)
        {
            // With no name given and no default profile, an empty name is returned.
            var defaultProfile = _DefaultProfile;
            return string.IsNullOrEmpty(profileName)
                ? (defaultProfile != null ? defaultProfile.Name : string.Empty)
                : profileName;
        }

        private IFieldsProfile fFieldsProfile;
    }
}
