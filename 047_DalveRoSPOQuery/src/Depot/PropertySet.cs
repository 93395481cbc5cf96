/*
 * Holds every property added for an item, plus a filtered view of the ones belonging to the
 * current content type. Setting ContentType, directly or through SetContentTypes, rebuilds that
 * view; a null content type selects all properties. Update, UpdateTaxonomy and Commit act only on
 * the filtered view. Select returns a new set that carries only a narrowed view.
 */
using System.Collections.Generic;
using System.Linq;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.SPO.Domain.Metadata;

namespace DalveRo.SPO.Query.Depot
{
// ========== internal sealed class PropertySet ========== //

internal sealed class PropertySet : IPropertySet
{
    // ----- privates ----- //
    
    private IList<IProperty> fAllProperties = new List<IProperty>();

    private IList<IProperty> fProperties = new List<IProperty>();
    
    private IContentType fContentType;

    // ----- members ----- //
    
    public IEnumerable<IProperty> AllProperties => fAllProperties;
    
    public IEnumerable<IProperty> Properties => fProperties;
    
    public IPropertySet Select(IEnumerable<string> internalNames)
    {
        // Keeps the order of fProperties and drops any property whose InternalName is not listed.
        // Each property appears at most once, even when a name repeats in internalNames.
        var props = fProperties.Select(prop =>
        {
            foreach (var iname in internalNames)
            {
                if (prop.InternalName == iname)
                {
                    return prop;
                }
            }
            return null;
        }).Where(prop => prop != null).ToArray();
        // The new set's fAllProperties is empty, so giving it a different ContentType would leave
        // its Properties empty.
        return new PropertySet() { fProperties = props };
    }
    
    public IContentType ContentType
    {
        get => fContentType;
        set
        {
            // Assigning the current content type again skips the rebuild.
            if (fContentType != value)
            {
                fContentType = value;
                _SelectProperties();
            }
        }
    }
    
    public IEnumerable<IContentType> ContentTypes { get; private set; }

    public bool Update(object spItem)
    {
        // ToArray forces every property to update before Any runs. Without it, Any would stop at
        // the first true and skip the remaining properties.
        return fProperties.Select(p => p.Update(spItem)).ToArray().Any(r => r);
    }
    
    public bool UpdateTaxonomy(object spItem)
    {
        return fProperties.Select(p => p.UpdateTaxonomy(spItem)).ToArray().Any(r => r);
    }

    public void Commit()
    {
        fProperties.ForEach(p => p.Commit());
    }
    
    public void Add(IProperty prop)
    {
        if (prop != null)
        {
            // Only fAllProperties grows here. A property added after ContentType was set stays out
            // of Properties until the content type changes.
            fAllProperties.Add(prop);
        }
    }
    
    public void SetContentTypes(IContentType ct, IEnumerable<IContentType> cts)
    {
        ContentType = ct;
        ContentTypes = cts;
    }
    
    private void _SelectProperties()
    {
        var props = fAllProperties.Where(p => _IsPartOfContentType(p.InternalName));
        fProperties.ReplaceRange(props);
    }
    
    private bool _IsPartOfContentType(string fieldName)
    {
        return ContentType == null || ContentType.FieldNames.Contains(fieldName);
    }
}
}
