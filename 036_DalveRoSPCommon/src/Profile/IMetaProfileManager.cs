/*
 * Stores and selects meta profiles for each list id, and can be reset.
 */
using DalveRo.Library.Feature;
using DalveRo.Library.X;

namespace DalveRo.SP.Common.Profile
{
    public interface IMetaProfileManager : IResetable
    {
        void AddOrUpdateDisplayProfile(IXId listId, IMetaProfile profile);
        IMetaProfile SelectProfile(IXId listId);
    }
}
