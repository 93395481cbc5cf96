/*
 * Declares the field and property model. FieldType names field kinds with fixed numbers, IField
 * describes a field definition, and IProperty holds one field's value with update and commit
 * steps. IPropertySet groups properties under a content type, and ITaxTerm and ITaxTermSet
 * describe a tree of terms. IProperty and IPropertySet share the Update, UpdateTaxonomy and Commit
 * trio, and each update takes an untyped item object.
 */
using System.Xml.Serialization;
using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.ContentType;
using System;
using System.Collections.Generic;
using DalveRo.Log;

namespace DalveRo.SPO.Domain.Metadata
{
    /// <summary>
    /// Enumerates the type of field.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Every value is explicit and declared out of order, so members can be moved freely, but
        /// changing a number changes what stored or serialized numeric values mean.
        /// </summary>
        AllDayEvent = 29,
        Attachments = 19,
        Boolean = 8,
        Calculated = 17,
        Choice = 6,
        Computed = 12,
        ContentTypeId = 25,
        Counter = 5,
        CrossProjectLink = 22,
        Currency = 10,
        DateTime = 4,
        Error = 24,
        File = 18,
        Geolocation = 31,
        GridChoice = 16,
        Guid = 14,
        Integer = 1,
        /// <summary>
        /// Invalid is 0, so default(FieldType), for example an unset field of this type, reads as
        /// Invalid, not None.
        /// </summary>
        Invalid = 0,
        Lookup = 7,
        MaxItems = 33,
        ModStat = 23,
        MultiChoice = 15,
        Note = 3,
        Number = 9,
        OutcomeChoice = 32,
        PageSeparator = 26,
        Recurrence = 21,
        Text = 2,
        ThreadIndex = 27,
        Threading = 13,
        URL = 11,
        User = 20,
        WorkflowEventType = 30,
        WorkflowStatus = 28,

        Taxonomy = 100,

        /// <summary>
        /// None is -1, below every other value here.
        /// </summary>
        None = -1,

        /// <summary>
        /// Kinds only the query page and the CAML builder name; no server field maps to them.
        /// </summary>
        PercentComplete = 101,
        ChoiceCascade = 102,

        // Other names the parts use for the kinds above.
        [XmlIgnore] Money = Currency,
        /// <summary>
        /// Money and TaxonomyFieldType share the values of Currency and Taxonomy, so code can't
        /// tell them apart at run time. Enum.ToString may return either name, and a switch can't
        /// list both labels.
        /// </summary>
        [XmlIgnore] TaxonomyFieldType = Taxonomy
    }

    public interface IField
    {
        string Id { get; }
        string InternalName { get; }
        string DefaultValue { get; }
        string Description { get; }
        bool EnforceUniqueValues { get;  }
        /// <summary>
        /// A string kind sits alongside the FieldType enum, and nothing here ties the two together.
        /// </summary>
        string FieldTypeKind { get; }
        FieldType FieldType { get; }
        bool Filterable { get; }
        string Group { get; }
        bool Hidden { get; }
        bool ReadOnlyField { get; }
        bool Required { get; }
        bool Sortable { get; }
        string StaticName { get; }
        string Title { get; }
        string DisplayName { get; }
        bool Visible { get; }
        bool Multiple { get; }
        bool FillInChoice { get; }
        int NumLines { get; }
        IEnumerable<NamedValue> Choices { get; }
        NumberSource NumberSource { get; }
        LookupSource LookupSource { get; }
        UserSource UserSource { get; }
        TermSetSource TermSetSource { get; }
    }

    /// <summary>
    /// Property objects model the value of a single IField, and are associated
    /// with a single PropertySet that models the fields associated with a CMS
    /// object instance.
    /// </summary>
    public interface IProperty
    {
        IField Field { get; }
        string DisplayName { get; }
        string InternalName { get; }
        string Description { get; }
        FieldType BaseType { get; }
        object DisplayValue { get; }
        string Group { get; }
        bool ReadOnly { get; }
        bool Required { get; }
        bool Multiple { get; }
        bool FillInChoice { get; }
        IEnumerable<NamedValue> Choices { get; set; }
        IEnumerable<string> ValueKeys { get; }
        /// <summary>
        /// InputValue is write-only, so callers can't read back through it what they set.
        /// </summary>
        object InputValue { set; }

        bool Update(object spItem);

        bool UpdateTaxonomy(object spItem);

        void Commit();

        void Log(IXLogger2 logger);
    }

    public interface IPropertySet
    {
        IEnumerable<IProperty> AllProperties { get; }

        IEnumerable<IProperty> Properties { get; }

        ContentType.IContentType ContentType { get; set; }

        IEnumerable<ContentType.IContentType> ContentTypes { get; }

        /// <summary>
        /// Select takes internal names and returns another IPropertySet rather than a list of
        /// properties.
        /// </summary>
        IPropertySet Select(IEnumerable<string> internalNames);

        bool Update(object spItem);

        bool UpdateTaxonomy(object spItem);

        void Commit();
    }

    public interface ITaxTerm
    {
        Guid Id { get; }
        string Name { get; }
        string PathValue { get; }
        IList<ITaxTerm> Children { get; }
    }

    public interface ITaxTermSet
    {
        string TermStore { get; }
        Guid SspId { get; }
        string TermSet { get; }
        Guid TermSetId { get; }
        IEnumerable<ITaxTerm> Terms { get; }
    }
}
