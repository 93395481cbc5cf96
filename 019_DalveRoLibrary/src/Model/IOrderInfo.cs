/*
 * Describes one sort rule: the field's name, its type and its direction.
 */
using DalveRo.Library.Profile;

namespace DalveRo.Library.Model
{
    public interface IOrderInfo
    {
        string Name { get; }
        FieldType Type { get; }
        bool IsAscending { get; }
    }
}
