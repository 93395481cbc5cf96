using System.Collections.Generic;
using System.Runtime.Serialization;
using DalveRo.SP.Common.Model;
using DalveRo.SP.Domain.Template;

namespace DalveRo.SP.Module.Creation.UserData.Core
{
    /// <summary>
    /// Serialized per user with DataContract; the member names are the stored keys, so renaming
    /// them drops saved data.
    /// </summary>
    [DataContract]
    internal sealed class CreationUserData : ICreationUserData
    {
        [DataMember(Name = "recent_templates")]
        private readonly IRecentTemplates fRecentTemplates = new RecentTemplates();
        [DataMember(Name = "recent_locations")]
        private readonly List<string> fRecentLocations = new List<string>();
        [DataMember(Name = "recent_locations_for_import")]
        private readonly List<string> fRecentLocationsForImport = new List<string>();

        public IRecentTemplates RecentTemplates
        {
            get { return fRecentTemplates; }
        }

        [DataMember(Name = "selected_template")]
        public ITemplateItem SelectedTemplate { get; set; }

        public IEnumerable<string> RecentLocations
        {
            get { return fRecentLocations; }
        }

        [DataMember(Name = "selected_location")]
        public string SelectedLocation
        {
            get; private set;
        }

        public void AddRecentTemplate (ITemplateItem template)
        {
            fRecentTemplates.AddTemplate(template);
        }


        public void AddRecentLocation (string location)
        {
            // The selection only changes when the location was accepted; a location already in
            // the list is moved to the front and selected.
            if (_AddLocation(fRecentLocations, location))
            {
                SelectedLocation = location;
            }
        }


        public IEnumerable<string> RecentLocationsForImport
        {
            get { return fRecentLocationsForImport; }
        }

        [DataMember(Name = "selected_location_for_import")]
        public string SelectedLocationForImport
        {
            get; private set;
        }

        public void AddRecentLocationForImport (string location)
        {
            if (_AddLocation(fRecentLocationsForImport, location))
            {
                SelectedLocationForImport = location;
            }
        }


        /// <summary>
        /// Adds a location at the front, most recent first. Null and empty entries are ignored and
        /// return false; a duplicate is moved to the front. When the pool is full, the oldest entry at the end is dropped
        /// first; for example, with a size of 5, adding a sixth removes the fifth.
        /// </summary>
        private static bool _AddLocation (IList<string> locations, string location)
        {
            if (!string.IsNullOrEmpty(location))
            {
                if (!locations.Remove(location) && locations.Count >= XPoolSize.RecentLocations)
                {
                    locations.RemoveAt(locations.Count - 1);
                }
                locations.Insert(0, location);

                return true;
            }
            return false;
        }
    }
}
