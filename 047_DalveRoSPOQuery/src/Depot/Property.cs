/*
 * Base class for one editable metadata field bound to an IField. With a null field, the property
 * is read-only and not required, and its names fall back to DisplayName. Subclasses override the
 * _Core hooks. The public Update, UpdateTaxonomy, Commit and Log methods forward to those hooks
 * only while the Updated flag is set, and a successful Commit clears the flag.
 */
using System.Collections.Generic;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.Metadata;
using DalveRo.Log;
using Microsoft.SharePoint.Client;
using DalveRo.Kit.Extensions;
using DalveRo.SPO.Domain.ContentType;
using FieldType = DalveRo.SPO.Domain.Metadata.FieldType;

namespace DalveRo.SPO.Query.Depot
{
// ========== internal abstract class Property ========== //

internal abstract class Property
{
    // ----- ctor ----- //

    public Property(IField field)
    {
        Field = field;
        // Without a field, DisplayName and BaseType keep their defaults: null and the enum's
        // default value.
        if (Field != null)
        {
            DisplayName = Field.DisplayName;
            BaseType = field.FieldType;
        }
    }

    // ----- members ----- //

    public IField Field { get; }

    public string DisplayName { get; private protected set; }
    
    public IEnumerable<string> ValueKeys { get; private protected set; } = new string[] {};

    public FieldType BaseType { get; private protected set; }
    
    public string InternalName => Field?.InternalName ?? DisplayName;

    /// <summary>
    /// Falls back to InternalName unless Field.Description HasValue. The == true comparison also
    /// covers a null Field, because the lifted result is then null.
    /// </summary>
    public string Description => Field?.Description.HasValue() == true ? Field?.Description : InternalName;

    public string Group => Field?.Group ?? string.Empty;
    
    public object DisplayValue { get; private protected set; }

    public bool ReadOnly => Field == null || Field.ReadOnlyField;
    
    public bool Required => Field != null && Field.Required;
    
    public bool FillInChoice => Field != null && Field.FillInChoice;

    public bool Multiple { get; private protected set; }

    public IEnumerable<NamedValue> Choices { get; set; }

    /// <summary>
    /// Write-only. Values are ignored on read-only properties, which includes every property
    /// without a field.
    /// </summary>
    public object InputValue { set { if (!ReadOnly) { _UpdateCore(value); } } }

    public bool Update(object spItem)
    {
        if (Updated)
        {
            // The cast selects the ListItem overload of _UpdateCore, not the object overload that
            // InputValue uses. A spItem that is not a ListItem arrives there as null.
            _UpdateCore(spItem as ListItem);
        }
        return Updated;
    }

    public bool UpdateTaxonomy(object spItem)
    {
        if (Updated)
        {
            _UpdateTaxonomyCore(spItem as ListItem);
        }
        return Updated;
    }

    public void Commit()
    {
        if (Updated)
        {
            // Updated is reset only after _CommitCore returns, so an exception leaves the property
            // still marked as updated.
            _CommitCore();
            Updated = false;
        }
    }

    public void Log(IXLogger2 logger)
    {
        if (Updated)
        {
            _LogCore(logger);
        }
    }

    // ----- privates ----- //
    
    private protected bool Updated { get; set; } = false;

    private protected virtual void _UpdateCore(object value)
    {
    }

    private protected virtual void _UpdateCore(ListItem listItem)
    {
    }

    private protected virtual void _UpdateTaxonomyCore(ListItem listItem)
    {
    }

    private protected virtual void _CommitCore()
    {
    }

    private protected virtual void _LogCore(IXLogger2 logger)
    {
    }
}
}
