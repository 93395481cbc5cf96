/*
 * Keeps display profiles for each list, found by list id or by relative URL, and builds field
 * values, as a summary or in full, from an item's data. SelectProfile takes an optional profile
 * name and optional extra field names; both default to null.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Profile
{
    public interface IDisplayProfileManager
    {
        IEnumerable<IFieldValue> CreatePropertiesSummary(IXId listId, IXData data);
        IEnumerable<IFieldValue> CreateProperties(IXId listId, IXData data);
        IFieldsProfile FindFieldsProfile(IXId listId);
        IFieldsProfile FindFieldsProfile(string listRelativeUrl);
        void UpdateFieldsProfile(IXId listId, IFieldsProfile profile);
        void AddOrUpdateDisplayProfile(IXId listId, IDisplayProfile profile);
        IEnumerable<string> FindProfileNames(IXId listId);
        IProfileSelection SelectProfile(IXId listId, string profileName=null, IEnumerable<string> extraFieldNames=null);
    }

}
