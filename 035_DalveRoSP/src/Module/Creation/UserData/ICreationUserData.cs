/*
 * Holds per-user creation state: a recent-template store, a settable selected template, and two
 * separate recent-location lists, one for ordinary locations and one for imports. Each location
 * list is appended to one entry at a time and read back as a sequence, with a current selection
 * that has no setter here.
 */
using System.Collections.Generic;
using DalveRo.SP.Domain.Template;

namespace DalveRo.SP.Module.Creation.UserData
{
    internal interface ICreationUserData
    {
        IRecentTemplates RecentTemplates { get; }
        ITemplateItem SelectedTemplate { get; set; }

        IEnumerable<string> RecentLocations { get; }
        string SelectedLocation { get; }
        void AddRecentTemplate(ITemplateItem template);
        void AddRecentLocation(string location);

        IEnumerable<string> RecentLocationsForImport { get; }
        string SelectedLocationForImport { get; }
        void AddRecentLocationForImport(string location);
    }

    internal interface IRecentTemplates
    {
        string Name { get; set; }
        /// <summary>
        /// Items is untyped, while every mutator below takes an ITemplateItem, so code that
        /// enumerates Items and passes an entry back must cast it first.
        /// </summary>
        IEnumerable<object> Items { get; }

        void AddTemplate(ITemplateItem template);
        void PinTemplate(ITemplateItem template);
        void UnpinTemplate(ITemplateItem template);
        void FilterTemplates(System.Predicate<ITemplateItem> filter);
        void RemoveTemplate(ITemplateItem template);
        void RemoveAll();
    }
}
