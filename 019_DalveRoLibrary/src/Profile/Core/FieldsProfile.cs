using System.Collections.Generic;
using System.Linq;

namespace DalveRo.Library.Profile.Core
{
    /// <summary>
    /// The fields of one list in the order added. Hidden fields are neither shown nor offered for
    /// filtering; fields are found by exact name.
    /// </summary>
    public sealed class FieldsProfile : IFieldsProfile
    {
        private readonly List<FieldInfo> fFields = new List<FieldInfo>();

        public IEnumerable<IFieldInfo> AllFields
        {
            get { return fFields; }
        }

        public IEnumerable<IFieldInfo> VisibleFields
        {
            get { return fFields.Where(f => !f.IsHidden); }
        }

        public IEnumerable<IFieldInfo> FilterFields
        {
            get { return fFields.Where(f => !f.IsHidden && f.IsFilterable); }
        }

        public FieldInfo AddField(string name, FieldType type, string displayName = null)
        {
            var field = new FieldInfo(name, type, displayName);
            fFields.Add(field);
            return field;
        }

        /// <summary>
        /// Keeps the order of the names; a name with no field is left out.
        /// </summary>
        public IEnumerable<IFieldInfo> MapToFieldInfoCollection(IEnumerable<string> fieldNames)
        {
            return fieldNames.Select(FindField).Where(f => f != null).ToArray();
        }

        public IFieldInfo FindField(string fieldName)
        {
            return fFields.FirstOrDefault(f => f.Name == fieldName);
        }
    }
}
