/*
 * Keeps field descriptions with visible and filterable subsets, adds fields, maps names to
 * descriptions and finds one field by name.
 */
using System.Collections.Generic;
using DalveRo.Library.Profile.Core;

namespace DalveRo.Library.Profile
{
    public interface IFieldsProfile
    {
        IEnumerable<IFieldInfo> AllFields { get; }
        IEnumerable<IFieldInfo> VisibleFields { get; }
        IEnumerable<IFieldInfo> FilterFields { get; }

        /// <summary>
        /// Returns the concrete FieldInfo type rather than IFieldInfo; displayName is null when the
        /// caller leaves it out.
        /// </summary>
        FieldInfo AddField(string name, FieldType type, string displayName = null);
        IEnumerable<IFieldInfo> MapToFieldInfoCollection(IEnumerable<string> fieldNames);

        // for filter
        IFieldInfo FindField(string fieldName);
    }
}
