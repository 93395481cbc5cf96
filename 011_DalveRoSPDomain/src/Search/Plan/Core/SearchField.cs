/*
 * Describes the fields of a search plan. SearchField holds a field's name, display name, type and
 * sort direction, and saves them as a Field element. SearchFields keeps separate ordered lists of
 * display fields and ordering fields, filled through internal methods. It renders them as CAML
 * ViewFields and OrderBy fragments and as Display and OrderBy XML elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DalveRo.Library.Extension;
using DalveRo.Library.Profile;
using DalveRo.SP.Common.Model;

namespace DalveRo.SP.Domain.Search.Plan.Core
{
    class SearchField : ISearchField
    {
        public SearchField() {}

        /// <summary>
        /// A field built from field info always starts unsorted.
        /// </summary>
        public SearchField(IFieldInfo fieldInfo)
        {
            Name          = fieldInfo.Name;
            DisplayName   = fieldInfo.DisplayName;
            Type          = fieldInfo.Type;
            SortDirection = Library.Model.SortDirection.None;
        }

        public string                    Name           { get; internal set; }

        public string                    DisplayName    { get; internal set; }

        public FieldType                 Type           { get; internal set; }

        public Library.Model.SortDirection
                                         SortDirection  { get; internal set; }

        /// <summary>
        /// The sort direction is not carried into the resulting field info.
        /// </summary>
        public IFieldInfo                ToFieldInfo()
            => new Library.Profile.Core.FieldInfo(Name, Type, DisplayName);

        public XElement                  Save()
        {
            // XElement skips null content, so the SortDirection attribute is left out when it is
            // None. Factory.CreateField(XElement) reads it back with None as the fallback.
            return new XElement(@"Field",
                            new XAttribute(@"Name",        Name),
                            new XAttribute(@"DisplayName", DisplayName),
                            new XAttribute(@"Type",        Type.ToString()),
                            (SortDirection == Library.Model.SortDirection.None)
                                ? null
                                : new XAttribute(@"SortDirection", SortDirection.ToString()));
        }

    } // class SearchField

    sealed class SearchFields : ISearchFields
    {
        readonly List<ISearchField> fDisplayFields = new List<ISearchField>();

        readonly List<ISearchField> fOrderByFields = new List<ISearchField>();

        public IEnumerable<ISearchField> DisplayFields => fDisplayFields;

        public IEnumerable<ISearchField> OrderByFields => fOrderByFields;

        /// <summary>
        /// Display names come first, followed by the built-in names not already present. Union
        /// drops duplicates with a case-sensitive comparison, so a display field named like a
        /// built-in appears once, at its display position.
        /// </summary>
        public IEnumerable<string>       QueryFieldNames
              => fDisplayFields.Select(f => f.Name).Union(SpCaml.BuildInQueryFieldNames);

        /// <summary>
        /// Returns Display first, then OrderBy. SearchPlanBuilder.Build(XElement) reads these same
        /// element names.
        /// </summary>
        public IEnumerable<XElement>     Save() => new [] {
                new XElement(@"Display", _SaveFields(DisplayFields)),
                new XElement(@"OrderBy", _SaveFields(OrderByFields))
            };

        public string ViewFieldsCaml
             => JohnHolliday.Caml.Net.CAML.ViewFields(QueryFieldNames.Select(JohnHolliday.Caml.Net.CAML.FieldRef).ToParams());

        /// <summary>
        /// Any direction other than Ascending, including None, is rendered as Descending.
        /// </summary>
        public string OrderByCaml
             => JohnHolliday.Caml.Net.CAML.OrderBy(fOrderByFields.Select(f => (f.SortDirection == Library.Model.SortDirection.Ascending)
                                                                                ? JohnHolliday.Caml.Net.CAML.FieldRef(f.Name)
                                                                                : JohnHolliday.Caml.Net.CAML.FieldRef(f.Name, JohnHolliday.Caml.Net.CAML.SortType.Descending)).ToParams());

        internal void Reset()
        {
            fDisplayFields.Clear();
            fOrderByFields.Clear();
        }

        /// <summary>
        /// No duplicate check is made, so adding the same field twice lists it twice.
        /// </summary>
        internal void AddDisplayField(ISearchField field)
        {
            fDisplayFields.Add(field);
        }

        internal void AddOrderByField(ISearchField field)
        {
            fOrderByFields.Add(field);
        }

        static IEnumerable<XElement> _SaveFields(IEnumerable<ISearchField> fields)
            => fields.Select(field => field.Save());

    } // class SearchFields
} // namespace DalveRo.SP.Domain.Search.Plan.Core
