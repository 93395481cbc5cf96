/*
 * Pairs a field's IFieldInfo with a string value that callers can read and set.
 */
using DalveRo.Library.Profile;

namespace DalveRo.SP.ViewModel
{
    interface IFieldViewModel
    {
        IFieldInfo Info { get; }

        string Value { get; set; }
    }
}
