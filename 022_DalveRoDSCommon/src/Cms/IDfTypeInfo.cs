/*
 * Describes an object type in full: name, label, parent type name, description, properties,
 * display sections and an info section. FindProperty looks up one property by name.
 */
using System.Collections.Generic;

namespace DalveRo.DS.Common.Cms
{
    public interface IDfTypeInfo
    {
        string Name { get; }
        string Label { get; }
        string ParentName { get; }
        string Description { get; }
        IEnumerable<IDfProperty> Properties { get; }
        IEnumerable<IDfDisplay> DisplaySections { get; }
        IDfDisplay InfoSection { get; }

        IDfProperty FindProperty(string name);
    }
}
