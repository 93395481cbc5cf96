using System;
using System.Collections.ObjectModel;
using DalveRo.Kit.Models;

namespace DalveRo.SPO.View
{
    /// <summary>
    /// One grid column of the object list or the results: header, binding, sort path, and the
    /// names of the templates and styles the view looks up for it.
    /// </summary>
    public sealed class Field
    {
        public FieldType Type { get; set; }
        public string Display { get; set; }
        public string BindingPath { get; set; }
        public bool BindOnce { get; set; }
        public string SortPath { get; set; }
        public bool Editable { get; set; }
        public bool Movable { get; set; } = true;
        public bool Resizable { get; set; } = true;
        public string HeaderTemplate { get; set; }
        public string CellTemplate { get; set; }
        public string CellStyle { get; set; }
        public string ElementStyle { get; set; }
    }

    /// <summary>
    /// The columns of a grid, in display order.
    /// </summary>
    public sealed class FieldCollection : ObservableCollection<Field>
    {
    }

    /// <summary>
    /// The filter term typed for one column; a change of the term calls back so the grid
    /// re-applies its filter.
    /// </summary>
    public sealed class FilterItem
    {
        private readonly Action fChanged;
        private string fFilterTerm;

        public FilterItem(string fieldName, Action changed)
        {
            FieldName = fieldName;
            fChanged = changed;
        }

        public string FieldName { get; }

        public string FilterTerm
        {
            get { return fFilterTerm; }
            // Blanking a term (ClearFilters) does not call back; typing one does.
            set { fFilterTerm = value; if (!string.IsNullOrEmpty(value)) { fChanged?.Invoke(); } }
        }

        /// <summary>
        /// An empty term accepts every value; otherwise the value must contain it, in any case.
        /// </summary>
        public bool Accepts(string value)
        {
            return string.IsNullOrEmpty(fFilterTerm) || (value ?? string.Empty).IndexOf(fFilterTerm, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
