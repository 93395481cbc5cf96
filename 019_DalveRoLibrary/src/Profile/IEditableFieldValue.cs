/*
 * Pairs a field's stored value with a settable modified value, a modified flag and a reset.
 */
namespace DalveRo.Library.Profile
{
    public interface IEditableFieldValue
    {
        string Name { get; }
        string DisplayName { get; }
        string Value { get; }

        bool IsModified { get; }
        string ModifiedValue { get; set; }
        void Reset();
    }
}
