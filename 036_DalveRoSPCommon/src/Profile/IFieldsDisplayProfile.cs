/*
 * A display profile choice: the profile names, the selected name, the ordering, a validity flag,
 * one field info found from given names, and all field infos except named ones.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Common.Profile
{
    public interface IFieldsDisplayProfile
    {
        IEnumerable<string> ProfileNames { get; }
        string SelectedProfileName { get; }
        IEnumerable<IOrderInfo> OrderInfoCollection { get; }
        bool IsValid { get; }
        IFieldInfo FindFieldInfo(IEnumerable<string> fieldNames);
        IEnumerable<IFieldInfo> SelectFieldInfoExcept(IEnumerable<string> fieldNames);
    }
}
