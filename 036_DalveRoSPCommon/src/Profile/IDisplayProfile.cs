/*
 * A named display profile: its field names, its field order and a settable default flag.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile;

namespace DalveRo.SP.Common.Profile
{
    public interface IDisplayProfile
    {
        string Name { get; }
        bool IsDefault { get; set; }
        IEnumerable<string> FieldNames { get; }
        IFieldsOrderProfile OrderProfile { get; }
    }

}
