using DalveRo.Kit.Models;
using DalveRo.SPO.Domain.ContentType;
using DalveRo.Log;

namespace DalveRo.SPO.Domain.Fields
{
    /// <summary>
    /// IQueryField defines a field appearing in a result row of a query (CAML).
    /// </summary>
    public interface IQueryField
    {
        string InternalName { get; }
        string DisplayName { get; }
        Metadata.FieldType FieldType { get; }
    }

    /// <summary>
    /// Adds sort direction; false means descending.
    /// </summary>
    public interface ISortableField : IQueryField
    {
        bool IsAscending { get; }
    }
}
