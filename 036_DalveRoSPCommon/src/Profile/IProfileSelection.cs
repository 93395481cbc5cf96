/*
 * The outcome of choosing a display profile: the chosen fields, the selected profile's name and
 * the ordering to apply.
 */
using System.Collections.Generic;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Common.Profile
{
    public interface IProfileSelection
    {
        IEnumerable<IFieldInfo> FieldInfoCollection { get; }
        string SelectedProfileName { get; }
        IEnumerable<IOrderInfo> OrderInfoCollection { get; }
    }
}
