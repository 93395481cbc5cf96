/*
 * A named fetch profile: its field names, a default flag, the list query XML, and the query XML
 * for one item by Guid or by name.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Common.Profile
{
    public interface IFetchProfile
    {
        string Name { get; }
        bool IsDefault { get; set; }
        IEnumerable<string> FieldNames { get; }
        string QueryXml { get; }
        string ListItemQueryXml(System.Guid id);
        string ListItemQueryXml(string name);
    }
}
