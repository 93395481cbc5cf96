/*
 * Name, default flag and field names shared by profiles; the name is fixed when the profile is
 * built.
 */
using System.Collections.Generic;

namespace DalveRo.SP.Data.Profile
{
    internal class SpProfileBase
    {
        protected SpProfileBase(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsDefault { get; set; }

        public IEnumerable<string> FieldNames { get; set; }
    }
}
