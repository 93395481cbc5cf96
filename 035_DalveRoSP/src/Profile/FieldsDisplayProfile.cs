/*
 * Wraps a profile selection together with the names of the available profiles, and exposes the
 * selection's fields, name and order through lookups. ProfileSelection must be set before any
 * member other than ProfileNames is read, since they all read through it.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Model;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Profile;

namespace DalveRo.SP.Profile
{
    internal sealed class FieldsDisplayProfile : IFieldsDisplayProfile
    {
        public IEnumerable<string> ProfileNames { get; set; }

        public string SelectedProfileName { get { return ProfileSelection.SelectedProfileName; } }

        public IEnumerable<IOrderInfo> OrderInfoCollection { get { return ProfileSelection.OrderInfoCollection; } }

        /// <summary>
        /// Valid only when profile names exist, the selection has at least one field and a profile
        /// name was selected.
        /// </summary>
        public bool IsValid { get { return !ProfileNames.IsEmpty() && !_FieldInfoCollection.IsEmpty() && !string.IsNullOrEmpty(SelectedProfileName); } }

        public IFieldInfo FindFieldInfo(IEnumerable<string> fieldNames)
        {
            // The result follows the selection's field order, not the order of fieldNames.
            return _FieldInfoCollection.FirstOrDefault(f => fieldNames.Contains(f.Name));
        }

        public IEnumerable<IFieldInfo> SelectFieldInfoExcept(IEnumerable<string> fieldNames)
        {
            return _FieldInfoCollection.Where(fieldInfo => !fieldNames.Contains(fieldInfo.Name));
        }

        public IProfileSelection ProfileSelection { private get; set; }

        private IEnumerable<IFieldInfo> _FieldInfoCollection { get { return ProfileSelection.FieldInfoCollection; } }
    }

}
