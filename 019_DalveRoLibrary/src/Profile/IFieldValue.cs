/*
 * Gives a read-only view of one field's names and value, and whether it is read-only or hidden.
 */
namespace DalveRo.Library.Profile
{
    public interface IFieldValue
    {
        string Name { get; }
        string DisplayName { get; }
        string Value { get; }

        bool IsReadOnly { get; }
        bool IsHidden { get; }
    }
}
