/*
 * Named display profile that adds a field order profile to the name, default flag and field names
 * of its base.
 */
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Data.Profile
{
    internal sealed class SpDisplayProfile : SpProfileBase, IDisplayProfile
    {
        public SpDisplayProfile(string name) : base(name) { }

        public IFieldsOrderProfile OrderProfile { get; set; }
    }
}
